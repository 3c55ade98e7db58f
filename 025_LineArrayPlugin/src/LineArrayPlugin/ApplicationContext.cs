using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The 2-D view's visualizer as the top and side views drive it (a chart container): the
    /// visuals and chart elements it shows (buvn, buvq), overlays added and removed by key, the
    /// section it shows (ujbp, raising vdjl when it moves) and the one asked for (ujbg), its scale
    /// in x and y (ujbn, ujbo; sesv when they change), the pointer's cursor (buvm), axis and label
    /// settings, the background (ujbq) and highlight colours. buvp gives the control to host;
    /// StartPan pans it with a button it does not pan with itself.
    /// </summary>
    internal interface ApplicationContext : IChartContainer
    {
        event Action sesv;

        Rectangle2 ujbp { get; }

        Rectangle2 ujbg { get; }

        double ujbn { get; }

        double ujbo { get; }

        bool ujbe { get; set; }

        AxisScale ujbj { get; set; }

        AxisKind ujbm { get; set; }

        brjg ujbh { get; set; }

        ThemeColor ujbq { get; set; }

        ThemeColor HighlightColor { get; set; }

        object buvp();

        void buvn(IEnumerable<ChildItem> visuals);

        void buvq(IChartElement element);

        void buvm(CursorKind cursor);

        void AddOverlays(IEnumerable<ChildItem> overlays);

        void RemoveOverlays(IEnumerable<AnnotationList> keys);

        /// <summary>Starts a pan with a button pressed at a pixel of the control (y down).</summary>
        void StartPan(System.Windows.Forms.MouseButtons button, System.Drawing.Point pixel);
    }

    /// <summary>
    /// The number of decimals a view's coordinate labels show, as the smallest step each shows:
    /// x, y, width and height (0.01 shows centimetres).
    /// </summary>
    public class brjg
    {
        public brjg(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }

        public double Y { get; }

        public double Width { get; }

        public double Height { get; }
    }
}
