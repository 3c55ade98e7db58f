using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Where the pointer is on a chart: the plot (where the curves are), an axis band, the title,
    /// or the free border around them (clicking there zooms or activates the view).
    /// </summary>
    public enum CursorKind2
    {
        None,
        PlotArea,
        XAxis,
        YAxis,
        Title,
        ZoomableArea,
        Curve = PlotArea,
        Magnify = ZoomableArea
    }

    /// <summary>
    /// The flags of a tick on a chart axis: a tick line, a label, major emphasis.
    /// </summary>
    [System.Flags]
    public enum ChartColor
    {
        Default = 0,
        Tick = 1,
        Label = 2,
        Major = 4
    }

    /// <summary>
    /// A mouse action on a ChartBase: what happened, where (Area), and the point under the pointer
    /// in the chart's values (x along the x axis, y along the left y axis; empty outside the plot).
    /// </summary>
    public class ChartMouseArgs : System.EventArgs
    {
        public ChartMouseArgs(MouseEventKind kind, MouseEventArgs mouseArgs, CursorKind2 area, PointF position)
        {
            Kind = kind;
            MouseArgs = mouseArgs;
            Area = area;
            Position = position;
        }

        public MouseEventKind Kind { get; }

        public MouseEventKind MouseEvent => Kind;

        public MouseEventKind Action => Kind;

        public MouseEventArgs MouseArgs { get; }

        public CursorKind2 Area { get; }

        public CursorKind2 MouseMoveCursor => Area;

        public CursorKind2 RegionCode => Area;

        public PointF Position { get; }

        public PointF Location => Position;

        public PointF Coordinates => Position;
    }
}
