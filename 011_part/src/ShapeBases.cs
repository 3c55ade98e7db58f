using System;
using System.Collections.Generic;

/// <summary>
/// Common ground of the wireframe shapes: each one is an IReportSink and keeps the reports it is
/// handed.
/// </summary>
public abstract class ShapeBase : IReportSink
{
    private readonly List<IReport> reports = new List<IReport>();

    public IList<IReport> Reports
    {
        get { return reports.AsReadOnly(); }
    }

    public void Report(IReport report)
    {
        reports.Add(report);
    }

    /// <summary>
    /// Every point must be set before a shape is drawn.
    /// </summary>
    protected static void RequirePoint(IAudioBlock point, string name)
    {
        if (point == null)
            throw new InvalidOperationException(name + " is not set.");
    }
}

/// <summary>
/// A straight segment between the two points emhp[0] and emhp[1].
/// </summary>
public abstract class SegmentBase : ShapeBase
{
    protected IAudioBlock[] emhp;

    /// <summary>
    /// A segment of the given length along component 0, centred on the origin.
    /// </summary>
    protected SegmentBase(double width)
        : this(new IAudioBlock(-width / 2.0, 0.0, 0.0), new IAudioBlock(width / 2.0, 0.0, 0.0))
    {
    }

    protected SegmentBase(IAudioBlock start, IAudioBlock end)
    {
        emhp = new IAudioBlock[] { start, end };
    }
}

/// <summary>
/// A chain of PointCount points on a circle of diameter width in the plane of components 0 and 2,
/// centred on Center, with SpokeCount spoke points evenly spaced on the same circle.
/// </summary>
public abstract class PolyLineBase : ShapeBase
{
    protected PolyLineBase()
    {
        ChainPoints = new IAudioBlock[0];
        SpokePoints = new IAudioBlock[0];
        Center = new IAudioBlock();
    }

    protected PolyLineBase(double width, int count)
        : this(width, count, false, 1.0, 1.0, 0)
    {
    }

    protected PolyLineBase(double width, int count, int sides, bool connected)
        : this(width, count, false, 1.0, 1.0, sides)
    {
        AttachEnds = connected;
    }

    /// <summary>
    /// Even points lie at smallMultiplier and odd points at largeMultiplier times the radius, so
    /// unequal multipliers give a star.
    /// </summary>
    protected PolyLineBase(double width, int count, bool internalSpokes, double smallMultiplier, double largeMultiplier, int sides)
    {
        double radius = width / 2.0;
        Center = new IAudioBlock();
        ChainPoints = new IAudioBlock[count];
        for (int i = 0; i < count; i++)
        {
            double r = radius * ((i % 2 == 0) ? smallMultiplier : largeMultiplier);
            ChainPoints[i] = OnCircle(r, i, count);
        }
        SpokePoints = new IAudioBlock[sides];
        for (int j = 0; j < sides; j++)
        {
            SpokePoints[j] = OnCircle(radius, j, sides);
        }
        InternalSpokes = internalSpokes;
    }

    private IAudioBlock OnCircle(double radius, int index, int count)
    {
        double angle = 2.0 * Math.PI * index / count;
        return Center + new IAudioBlock(radius * Math.Cos(angle), 0.0, radius * Math.Sin(angle));
    }

    protected IAudioBlock[] ChainPoints { get; }

    protected IAudioBlock[] SpokePoints { get; }

    protected IAudioBlock Center { get; }

    public int PointCount
    {
        get { return ChainPoints.Length; }
    }

    public int SpokeCount
    {
        get { return SpokePoints.Length; }
    }

    public bool AttachEnds { get; set; }

    public bool InternalSpokes { get; set; }
}

/// <summary>
/// A closed outline through the points fsbx, which the owner fills in.
/// </summary>
public abstract class PolygonBase : ShapeBase
{
    public IAudioBlock[] fsbx = new IAudioBlock[0];

    /// <summary>
    /// Checks that every point of the outline is set.
    /// </summary>
    protected void bg()
    {
        for (int i = 0; i < fsbx.Length; i++)
            RequirePoint(fsbx[i], "Point " + i);
    }
}

/// <summary>
/// A grid of points walj[i, j], starting at (i, 0, j).
/// </summary>
public abstract class GridBase : ShapeBase
{
    protected IAudioBlock[,] walj = new IAudioBlock[0, 0];

    protected GridBase()
    {
    }

    protected GridBase(int width, int height)
    {
        walj = new IAudioBlock[width, height];
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
                walj[i, j] = new IAudioBlock(i, 0.0, j);
    }

    /// <summary>
    /// Checks that every grid point is set.
    /// </summary>
    protected void be()
    {
        for (int i = 0; i < walj.GetLength(0); i++)
            for (int j = 0; j < walj.GetLength(1); j++)
                RequirePoint(walj[i, j], "Point [" + i + ", " + j + "]");
    }
}

/// <summary>
/// A box given by its eight corners gdrn: 0–3 are one face in order, 4–7 the opposite face.
/// </summary>
public abstract class BoxBase : ShapeBase
{
    protected IAudioBlock[] gdrn;

    protected BoxBase()
        : this(1.0, 1.0, 1.0)
    {
    }

    /// <summary>
    /// An x by y by z box centred on the origin.
    /// </summary>
    protected BoxBase(double x, double y, double z)
    {
        double hx = x / 2.0, hy = y / 2.0, hz = z / 2.0;
        gdrn = new IAudioBlock[]
        {
            new IAudioBlock(-hx, -hy, -hz), new IAudioBlock(hx, -hy, -hz), new IAudioBlock(hx, -hy, hz), new IAudioBlock(-hx, -hy, hz),
            new IAudioBlock(-hx, hy, -hz), new IAudioBlock(hx, hy, -hz), new IAudioBlock(hx, hy, hz), new IAudioBlock(-hx, hy, hz)
        };
    }

    protected BoxBase(IAudioBlock[] corners)
    {
        gdrn = corners;
    }
}

/// <summary>
/// Three unit axes from the origin jlaw to jlax, jlay and jlaz.
/// </summary>
public abstract class AxisBase : ShapeBase
{
    protected IAudioBlock jlaw = new IAudioBlock(0.0, 0.0, 0.0);
    protected IAudioBlock jlax = new IAudioBlock(1.0, 0.0, 0.0);
    protected IAudioBlock jlay = new IAudioBlock(0.0, 1.0, 0.0);
    protected IAudioBlock jlaz = new IAudioBlock(0.0, 0.0, 1.0);
}
