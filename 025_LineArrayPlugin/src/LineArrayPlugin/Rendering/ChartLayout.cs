using System.Drawing;

namespace LineArrayPlugin
{
    /// <summary>The empty border around a chart's plot, in pixels.</summary>
    public class Margins
    {
        public Margins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }

        public int Top { get; }

        public int Right { get; }

        public int Bottom { get; }
    }

    /// <summary>
    /// How a 2-D view is laid out on a picture: the picture's size in pixels, the model area it
    /// shows (x to the right, y upwards from the area's smallest y) inside the margins, the view's
    /// axes, style, scales and grid settings. ToPixel maps a model point onto the picture.
    /// </summary>
    public class ChartLayout
    {
        public ChartLayout(int width, int height, object axisX, object axisY, BoundingBox2 area, Margins margins,
            object style, double scaleX, double scaleY, AxisKind axisKind, object gridOptions, AxisScale axisScale)
        {
            Width = width;
            Height = height;
            AxisX = axisX;
            AxisY = axisY;
            Area = area;
            Margins = margins ?? new Margins(0, 0, 0, 0);
            Style = style;
            ScaleX = scaleX;
            ScaleY = scaleY;
            AxisKind = axisKind;
            GridOptions = gridOptions;
            AxisScale = axisScale;
        }

        public int Width { get; }

        public int Height { get; }

        public object AxisX { get; }

        public object AxisY { get; }

        public BoundingBox2 Area { get; }

        public Margins Margins { get; }

        public object Style { get; }

        public double ScaleX { get; }

        public double ScaleY { get; }

        public AxisKind AxisKind { get; }

        public object GridOptions { get; }

        public AxisScale AxisScale { get; }

        /// <summary>Pixels per model unit along x.</summary>
        public double PixelsPerUnitX => Area.Width == 0 ? 1 : (Width - Margins.Left - Margins.Right) / Area.Width;

        /// <summary>Pixels per model unit along y.</summary>
        public double PixelsPerUnitY => Area.Height == 0 ? 1 : (Height - Margins.Top - Margins.Bottom) / Area.Height;

        public PointF ToPixel(Point2D model)
        {
            double x = Margins.Left + (model.X - Area.LeftCoordinate) * PixelsPerUnitX;
            double y = Height - Margins.Bottom - (model.Y - Area.TopCoordinate) * PixelsPerUnitY;
            return new PointF((float)x, (float)y);
        }
    }
}
