using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRASATRA.Drawing.GUI.Interfaces
{
    /// <summary>
    /// Material colours of the Phong model: ambient, diffuse and specular (its alpha is the
    /// shininess).
    /// </summary>
    public interface IPhongColor
    {
        Color Ambient { get; }
        Color Diffuse { get; }
        Color Specular { get; }
    }

    /// <summary>
    /// A scene object drawn on a layer.
    /// </summary>
    public interface ILayered
    {
        int LayerId { get; }
        event Action LayerIdChanged;
    }

    public interface IPolylineVertex
    {
        ColorVector Position { get; }
        Color Color { get; }
    }

    /// <summary>
    /// A 3-D line through coloured vertices.
    /// </summary>
    public interface IPolyline
    {
        IEnumerable<IPolylineVertex> Vertices { get; }
        double RelativeThickness { get; }
        ulong Id { get; }
        event Action Changed;
    }

    public interface IPolyfaceTriangleVertex
    {
        int PositionIndex { get; }
        ColorVector Normal { get; }
        IPhongColor FrontColor { get; }
        IPhongColor BackColor { get; }
    }

    public interface IPolyfaceTriangle
    {
        IReadOnlyList<IPolyfaceTriangleVertex> Vertices { get; }
    }

    /// <summary>
    /// A 3-D surface: shared vertex positions, outlines as index lists and shaded triangles.
    /// </summary>
    public interface IPolyface
    {
        IReadOnlyList<ColorVector> VertexPositions { get; }
        IReadOnlyList<IReadOnlyList<int>> Outlines { get; }
        IReadOnlyList<IPolyfaceTriangle> Triangles { get; }
        ulong Id { get; }
        event Action Changed;
    }

    public interface ITexturedFaceTriangleVertex
    {
        int PositionIndex { get; }
        int TextureCoordinateIndex { get; }
    }

    public interface ITexturedFaceTriangle
    {
        IEnumerable<ITexturedFaceTriangleVertex> Vertices { get; }
    }

    /// <summary>
    /// Geometry shared by the instances placed from it.
    /// </summary>
    public interface IPrefab
    {
    }

    public interface IPrefabInstance
    {
        PrefabInstanceData InstanceData { get; }
        IPrefab SharedGeometry { get; }
    }
}
