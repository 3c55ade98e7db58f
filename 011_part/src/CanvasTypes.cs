using System.Drawing;

/// <summary>
/// The colour a canvas line is drawn in.
/// </summary>
public class ColorPen
{
    public ColorPen(Color color)
    {
        Color = color;
    }

    public Color Color { get; set; }
}

/// <summary>
/// A point on an IGraphicsCanvas, in canvas units.
/// </summary>
public class CanvasVertex
{
    public CanvasVertex(double x, double y)
    {
        X = x;
        Y = y;
    }

    public double X { get; }

    public double Y { get; }
}

/// <summary>
/// Marks a shape that an IGraphicsCanvas can show.
/// </summary>
public interface IRenderable
{
}

/// <summary>
/// A message handed to an IReportSink.
/// </summary>
public interface IReport
{
}
