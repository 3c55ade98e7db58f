using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// An open line: points (haal), thickness (haam), dash style (haan) and colour (haap).
/// </summary>
public class PolylineItem
{
    public PolylineItem(IEnumerable<Point2D> points, double thickness, LineStyle style, ColorStop color)
    {
        haal = new List<Point2D>(points);
        haam = thickness;
        haan = style;
        haap = color;
    }

    public IReadOnlyList<Point2D> haal { get; }

    public double haam { get; }

    public LineStyle haan { get; }

    public ColorStop haap { get; }

    public IReadOnlyList<Point2D> Points => haal;

    public PolylineItem Clone() => new PolylineItem(haal, haam, haan, haap);
}

/// <summary>
/// A closed polygon with an outline: corners (qjuz), outline thickness (qjva) and style (qjvb),
/// fill (qjvd) and outline (qjve) colours.
/// </summary>
public class PolygonItem
{
    public PolygonItem(PolygonData points, double thickness, LineStyle style, ColorStop fill, ColorStop outline)
    {
        qjuz = new PolygonData(points);
        qjva = thickness;
        qjvb = style;
        qjvd = fill;
        qjve = outline;
    }

    public PolygonData qjuz { get; }

    public double qjva { get; }

    public LineStyle qjvb { get; }

    public ColorStop qjvd { get; }

    public ColorStop qjve { get; }

    public IReadOnlyList<Point2D> Points => qjuz;

    public PolygonItem Clone() => new PolygonItem(qjuz, qjva, qjvb, qjvd, qjve);
}

/// <summary>
/// A filled area with no outline: corners (dtkw) and colour (dtkx).
/// </summary>
public class FillItem
{
    public FillItem(PolygonData points, ColorStop color)
    {
        dtkw = new PolygonData(points);
        dtkx = color;
    }

    public PolygonData dtkw { get; }

    public ColorStop dtkx { get; }

    public IReadOnlyList<Point2D> Points => dtkw;

    public FillItem Clone() => new FillItem(dtkw, dtkx);
}

/// <summary>
/// An area shaded from its first corner: corners (mhku) and one colour per corner (mhkv).
/// </summary>
public class GradientRegionItem
{
    public GradientRegionItem(PolygonData points, IEnumerable<ColorStop> colors)
    {
        mhku = new PolygonData(points);
        mhkv = new List<ColorStop>(colors);
    }

    public PolygonData mhku { get; }

    public IList<ColorStop> mhkv { get; }

    public IReadOnlyList<Point2D> Points => mhku;

    public GradientRegionItem Clone() => new GradientRegionItem(mhku, mhkv);
}

/// <summary>
/// A bitmap (xpsm) drawn xpsn by xpso at xpsp, anchored by xpsq, with opacity xpsr.
/// </summary>
public class ImageItem
{
    public ImageItem(Image image, double height, double width, Point2D position, TextAlignment alignment, double opacity)
    {
        xpsm = image;
        xpsn = height;
        xpso = width;
        xpsp = position;
        xpsq = alignment;
        xpsr = opacity;
    }

    public Image xpsm { get; }

    public double xpsn { get; }

    public double xpso { get; }

    public Point2D xpsp { get; }

    public TextAlignment xpsq { get; }

    public double xpsr { get; }
}

/// <summary>
/// A text: string (qkgv), colour (qkgw), family (qkgx), bold (qkgy), italic (qkgz), anchor
/// (qkha), size (qkhb), alignment (qkhc), whether it turns with its node (qkhd), and the priority
/// by which overlapping texts are dropped. 026 calls it CellIndex.
/// </summary>
public class TextItem
{
    public TextItem(string text, ColorStop color, FontFamilyKind family, bool bold, bool italic, Point2D position, double size, TextAlignment alignment, bool rotates, int priority)
    {
        qkgv = text;
        qkgw = color;
        qkgx = family;
        qkgy = bold;
        qkgz = italic;
        qkha = position;
        qkhb = size;
        qkhc = alignment;
        qkhd = rotates;
        Priority = priority;
    }

    public string qkgv { get; }

    public ColorStop qkgw { get; }

    public FontFamilyKind qkgx { get; }

    public bool qkgy { get; }

    public bool qkgz { get; }

    public Point2D qkha { get; }

    public double qkhb { get; }

    public TextAlignment qkhc { get; }

    public bool qkhd { get; }

    public int Priority { get; }

    public TextItem Clone() => new TextItem(qkgv, qkgw, qkgx, qkgy, qkgz, qkha, qkhb, qkhc, qkhd, Priority);
}
