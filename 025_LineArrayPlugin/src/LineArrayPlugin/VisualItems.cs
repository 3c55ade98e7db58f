using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A text label of a visual (005's TextLabel under 025's names): its text, the point it is
    /// anchored at, its theme colour and height, how it is set (fontStyle) and aligned, whether it
    /// is mirrored or highlighted, and its drawing order. qkgv, qkgw, qkgy and qkha set the text,
    /// colour, highlight and anchor of a label already shown.
    /// </summary>
    internal class ChartLegendItem : IChartLabel
    {
        public ChartLegendItem(string text, Point2D position, IColorSetting color, double size,
            AxisScale fontStyle = AxisScale.None, bool mirror = false, ChartBorderStyle alignment = ChartBorderStyle.None,
            bool stackType = false, bool isEnabled = false, int zOrder = 0)
        {
            Text = text;
            Position = position;
            Color = color;
            Size = size;
            FontStyle = fontStyle;
            Mirror = mirror;
            Alignment = alignment;
            IsHighlighted = stackType;
            IsEnabled = isEnabled;
            ZOrder = zOrder;
        }

        public string Text { get; set; }

        public Point2D Position { get; set; }

        public IColorSetting Color { get; set; }

        public double Size { get; }

        public AxisScale FontStyle { get; }

        public bool Mirror { get; }

        public ChartBorderStyle Alignment { get; }

        public bool IsHighlighted { get; set; }

        public bool IsEnabled { get; }

        public int ZOrder { get; }

        public string qkgv
        {
            get => Text;
            set => Text = value;
        }

        public IColorSetting qkgw
        {
            get => Color;
            set => Color = value;
        }

        public bool qkgy
        {
            get => IsHighlighted;
            set => IsHighlighted = value;
        }

        public Point2D qkha
        {
            get => Position;
            set => Position = value;
        }
    }

    /// <summary>
    /// A polygon of a visual filled with one theme colour (005's FilledPolygon).
    /// </summary>
    internal class ColorizedVisu : Visu2
    {
        public ColorizedVisu(IColorSetting color, PointList points)
        {
            Color = color;
            Points = points;
        }

        public IColorSetting Color { get; }

        public PointList Points { get; }
    }

    /// <summary>
    /// A polygon of a visual whose corners have a colour each, blended across it (005's
    /// ColoredPolygon); the matrix grid's shadows are drawn so.
    /// </summary>
    internal class ShadedPolygon : IShapePath
    {
        public ShadedPolygon(PointList points, ICollection<IColorSetting> colors)
        {
            Points = points;
            Colors = colors.ToList();
        }

        public PointList Points { get; }

        public IList<IColorSetting> Colors { get; }
    }

    /// <summary>
    /// A line through points of an overlay (005's Polyline): its theme colour, width (haam) and
    /// fill (haan, e.g. hatched), which may be changed, and its end caps.
    /// </summary>
    internal class BarPath : IShape
    {
        public BarPath(IEnumerable<Point2D> points, IColorSetting color)
            : this(points, color, 1.0, FillMode.None, LineCap.Flat)
        {
        }

        public BarPath(IEnumerable<Point2D> points, IColorSetting color, double width, FillMode fillMode, LineCap lineCap)
        {
            Points = points.ToList();
            Color = color;
            Width = width;
            FillMode = fillMode;
            LineCap = lineCap;
        }

        public IList<Point2D> Points { get; }

        public IColorSetting Color { get; set; }

        public double Width { get; set; }

        public FillMode FillMode { get; set; }

        public LineCap LineCap { get; }

        public double haam
        {
            get => Width;
            set => Width = value;
        }

        public FillMode haan
        {
            get => FillMode;
            set => FillMode = value;
        }
    }

    /// <summary>
    /// A picture placed in a visual (005's ImageLayer): the image, its size, the point it is placed
    /// at, how it is aligned to that point, and its opacity. Released (Dispose) when its visual
    /// goes: it lets go of the picture, which the theme that handed it out keeps for others.
    /// </summary>
    internal class ImageVisuShape : IWarningElement, System.IDisposable
    {
        public ImageVisuShape(Image image, double width, double height, Point2D position, AxisScale alignment, double opacity)
        {
            Image = image;
            Width = width;
            Height = height;
            Position = position;
            Alignment = alignment;
            Opacity = opacity;
        }

        public Image Image { get; set; }

        public Image Picture
        {
            get => Image;
            set => Image = value;
        }

        public double Width { get; }

        public double Height { get; }

        public Point2D Position { get; }

        public AxisScale Alignment { get; }

        public double Opacity { get; }

        public void Dispose()
        {
            Image = null;
        }
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// The thing a view's pointer rests on or shows while a tool is active (a hit item, a hover
    /// style): its key, by which the view finds the item again.
    /// </summary>
    public class ChartItem
    {
        public ChartItem(object key)
        {
            Key = key;
        }

        public object Key { get; }
    }
}
