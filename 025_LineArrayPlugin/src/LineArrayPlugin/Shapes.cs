using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A line drawn by a 2-D visual (the visuals list them in Shapes/Lines/Outlines): its points
    /// in model units, theme colour, width, fill and end caps, and whether it is shown.
    /// </summary>
    internal abstract class Shape
    {
        protected Shape(IEnumerable<Point2D> points, IColorSetting color, double lineWidth, FillMode fillMode, LineCap lineCap)
        {
            Points = points.ToList();
            Color = color;
            LineWidth = lineWidth;
            FillMode = fillMode;
            LineCap = lineCap;
        }

        public IList<Point2D> Points { get; }

        public IColorSetting Color { get; set; }

        public IColorSetting LineColor
        {
            get { return Color; }
            set { Color = value; }
        }

        public double LineWidth { get; set; }

        public FillMode FillMode { get; set; }

        public LineCap LineCap { get; set; }

        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// A polyline through the given points (a plain one unless a width, fill and cap are given).
    /// </summary>
    internal class OutlineVisu : Shape
    {
        public OutlineVisu(IEnumerable<Point2D> points, IColorSetting color)
            : this(points, color, 1.0, FillMode.Solid, LineCap.Flat)
        {
        }

        public OutlineVisu(IEnumerable<Point2D> points, IColorSetting color, double lineWidth)
            : this(points, color, lineWidth, FillMode.Solid, LineCap.Flat)
        {
        }

        public OutlineVisu(IEnumerable<Point2D> points, IColorSetting color, double lineWidth, FillMode fillMode, LineCap lineCap)
            : base(points, color, lineWidth, fillMode, lineCap)
        {
        }
    }

    /// <summary>
    /// A closed outline filled with one theme colour and stroked with another (the visuals list
    /// these in Fills/LabelShapes/Plots). qjva is the line width, qjvd the fill colour.
    /// </summary>
    internal class ArrowShape : IBorderShape
    {
        public ArrowShape(PointList points, IColorSetting fillColor, IColorSetting outlineColor)
            : this(points, fillColor, outlineColor, 1.0, FillMode.Solid, LineCap.Flat)
        {
        }

        public ArrowShape(PointList points, IColorSetting fillColor, IColorSetting outlineColor, double lineWidth, FillMode fillMode, LineCap lineCap)
        {
            Points = points;
            FillColor = fillColor;
            OutlineColor = outlineColor;
            LineWidth = lineWidth;
            FillMode = fillMode;
            LineCap = lineCap;
        }

        public PointList Points { get; set; }

        public IColorSetting FillColor { get; set; }

        public IColorSetting OutlineColor { get; set; }

        public double LineWidth { get; set; }

        public FillMode FillMode { get; set; }

        public LineCap LineCap { get; set; }

        public double qjva
        {
            get { return LineWidth; }
            set { LineWidth = value; }
        }

        public IColorSetting qjvd
        {
            get { return FillColor; }
            set { FillColor = value; }
        }
    }
}
