/*
 * Read-only description of a geometry: width and height as doubles, column and row counts, whether
 * it is closed, an index range, its path, bounds as a DoubleQuad, and its style, line mode, brush
 * and outline.
 */
using System.Collections.Generic;
using BRASATRA.Core;
using BRASATRA.Geometry;

namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public interface IGeometry
    {
        double Width { get; }
        double Height { get; }
        int Columns { get; }
        int Rows { get; }
        bool IsClosed { get; }
        IEnumerable<int> IndexRange { get; }
        GeometryPath Path { get; }
        DoubleQuad Bounds { get; }
        StyleKind Style { get; }
        LineStyle Mode { get; }
        BrushInfo Brush { get; }
        StyleKind Outline { get; }
    }
}
