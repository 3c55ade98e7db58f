/*
 * Holds a polyface's vertex positions, face outlines, triangles, layer and identifier, all set
 * once in the constructor and exposed through read-only properties of the IPolyface and ILayered
 * interfaces.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Read only polyface implementation.
/// </summary>
public class Polyface
    : IPolyface, ILayered
{
    private readonly IReadOnlyList<ColorVector> vertexPositions;
    private readonly IReadOnlyList<IReadOnlyList<int>> outlines;
    private readonly IReadOnlyList<IPolyfaceTriangle> triangles;
    private readonly int layerId;
    /// <summary>
    /// Identifier taken as given from the caller; nothing here checks that it is unique.
    /// </summary>
    private readonly ulong id;

    /// <summary>
    /// Keeps each argument reference as passed, with no copy or null check, so changes made later
    /// through the caller's own list objects show through the properties.
    /// </summary>
    public Polyface(
        IReadOnlyList<ColorVector> positions,
        IReadOnlyList<IReadOnlyList<int>> faceOutlines,
        IReadOnlyList<IPolyfaceTriangle> faceTriangles,
        int layer,
        ulong polyfaceId)
    {
        vertexPositions = positions;
        outlines = faceOutlines;
        triangles = faceTriangles;
        layerId = layer;
        id = polyfaceId;
    }

    public IReadOnlyList<ColorVector> VertexPositions
    {
        get
        {
            return vertexPositions;
        }
    }

    public IReadOnlyList<IReadOnlyList<int>> Outlines
    {
        get
        {
            return outlines;
        }
    }

    public IReadOnlyList<IPolyfaceTriangle> Triangles
    {
        get
        {
            return triangles;
        }
    }

    public int LayerId
    {
        get
        {
            return layerId;
        }
    }

    public ulong Id
    {
        get
        {
            return id;
        }
    }

    public event Action LayerIdChanged;

    public event Action Changed;
}
