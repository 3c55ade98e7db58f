using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Maps real (axis) coordinates of a chart to pixels and back through an affine matrix. The
/// default map is the identity.
/// </summary>
public class CoordinateMap
{
    private readonly Matrix matrix;
    private readonly Matrix inverse;

    public CoordinateMap()
        : this(new Matrix())
    {
    }

    public CoordinateMap(Matrix matrix)
    {
        this.matrix = matrix;
        inverse = matrix.Clone();
        if (inverse.IsInvertible)
            inverse.Invert();
    }

    /// <summary>
    /// The real-to-pixel matrix.
    /// </summary>
    public Matrix Matrix
    {
        get { return matrix; }
    }

    public Point ToPixel(PointF real)
    {
        PointF[] points = { real };
        matrix.TransformPoints(points);
        return Point.Round(points[0]);
    }

    public PointF ToReal(Point pixel)
    {
        PointF[] points = { pixel };
        inverse.TransformPoints(points);
        return points[0];
    }
}
