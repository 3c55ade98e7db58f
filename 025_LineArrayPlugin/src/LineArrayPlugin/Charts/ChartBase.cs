using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ALSAZO.GUI;

namespace LineArrayPlugin
{
    /// <summary>
    /// The x/y chart of the level and frequency views: 008's ChartControl with the axes as
    /// AxisLabel, the colours and paddings under the views' names, and mouse events that tell what
    /// happened where (ChartMouseArgs). ActiveLayer is the layer the grid is drawn under.
    /// </summary>
    internal class ChartBase : ChartControl
    {
        private AxisLabel xAxis;
        private AxisLabel yAxis;
        private LayerForChart paintingLayer;
        private AxisLabel dataSource;
        private ResultHandler painting;

        public ChartBase()
        {
            XAxis = new AxisLabel();
            YAxis = new AxisLabel();
            base.MouseEvent += OnChartControlMouse;
        }

        /// <summary>A mouse action on the chart.</summary>
        public new event ChartPaintHandler MouseEvent;

        /// <summary>The same mouse actions, under the frequency view's name.</summary>
        public event ChartPaintHandler ChartMouse;

        /// <summary>The clicks on the chart (as ChartMouse, clicks only).</summary>
        public event ChartPaintHandler ChartClicked;

        /// <summary>
        /// The third axis, on the right: the rows of a bar chart (one labelled tick a row; the
        /// time-of-arrival view's sources).
        /// </summary>
        public AxisLabel DataSource
        {
            get
            {
                if (dataSource == null)
                {
                    dataSource = new AxisLabel();
                    dataSource.Attach(this, AxisLabel.AxisPlace.Right);
                }
                return dataSource;
            }
        }

        /// <summary>Whether the axes are drawn and answer the mouse.</summary>
        public bool AxisActivated { get; set; } = true;

        /// <summary>Whether a watermark may be drawn on the chart's pictures.</summary>
        public bool WatermarkActivated { get; set; }

        public Color BackgroundColor
        {
            get { return ChartBackColor; }
            set { ChartBackColor = value; }
        }

        /// <summary>The colour of the axis lines (the x and y axes share it).</summary>
        public Color XAxisColor
        {
            get { return AxisColor; }
            set { AxisColor = value; Invalidate(); }
        }

        public Color YAxisColor
        {
            get { return AxisColor; }
            set { AxisColor = value; Invalidate(); }
        }

        internal ALSAZO.GUI.Axis BaseXAxis => base.XAxis;

        public new AxisLabel XAxis
        {
            get { return xAxis; }
            set
            {
                xAxis = value;
                value.Attach(this, AxisLabel.AxisPlace.X);
            }
        }

        public AxisLabel YAxis
        {
            get { return yAxis; }
            set
            {
                yAxis = value;
                value.Attach(this, AxisLabel.AxisPlace.Left);
            }
        }

        public LayerForChart ActiveLayer
        {
            get { return GridLayer; }
            set { GridLayer = value; }
        }

        /// <summary>Grid lines at the ticks of both axes.</summary>
        public bool ShowGrid
        {
            get { return BaseXAxis.ShowGrid && LeftYAxis.ShowGrid; }
            set
            {
                BaseXAxis.ShowGrid = value;
                LeftYAxis.ShowGrid = value;
                Invalidate();
            }
        }

        public Color FrameColor
        {
            get { return AxisColor; }
            set { AxisColor = value; Invalidate(); }
        }

        public Color AxisLineColor
        {
            get { return AxisColor; }
            set { AxisColor = value; Invalidate(); }
        }

        public Color TextColor
        {
            get { return AxisTextColor; }
            set { AxisTextColor = value; Invalidate(); }
        }

        public Color ChartBackColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        public Padding PlotPadding
        {
            get { return ChartMargin; }
            set { ChartMargin = value; }
        }

        public Padding ChartPadding
        {
            get { return ChartMargin; }
            set { ChartMargin = value; }
        }

        /// <summary>Whether the chart answers the mouse (its mouse events are raised only then).</summary>
        public bool IsInteractive { get; set; } = true;

        /// <summary>
        /// Raised while the chart paints, after its layers, with the plot area, the graphics and
        /// the axis maps (the views draw their own content here).
        /// </summary>
        public event ResultHandler Painting
        {
            add
            {
                if (paintingLayer == null)
                {
                    paintingLayer = new LayerForChart();
                    paintingLayer.Paint += (sender, args) => painting?.Invoke(this, args);
                    Layers.Add(paintingLayer);
                }
                painting += value;
            }
            remove { painting -= value; }
        }

        /// <summary>Paints the whole chart into graphics at the given size (a metafile, a picture).</summary>
        public void DrawTo(Graphics graphics, int width, int height)
        {
            PaintChart(graphics, width, height);
        }

        public void BeginUpdate()
        {
            SuspendUpdate();
        }

        public void EndUpdate()
        {
            ResumeUpdate();
        }

        public Bitmap RenderBitmap(int width, int height)
        {
            return CreateBitmap(width, height);
        }

        /// <summary>
        /// Sets the ticks of the x axis: a tick for each point, its label shown where the point's
        /// label flags ask for one (or carry no flags at all); major ticks and labels take the
        /// higher priority.
        /// </summary>
        public void SetPoints(List<ChartPoint> points)
        {
            SetTicks(AxisLabel.AxisPlace.X, points);
        }

        internal void SetTicks(AxisLabel.AxisPlace axis, IEnumerable<ChartPoint> points)
        {
            var ticks = new List<PriorityLabel>();
            foreach (ChartPoint point in points)
            {
                bool labelled = (point.LabelFlags & ChartColor.Label) != 0 || point.LabelFlags == ChartColor.Default;
                string label = labelled ? point.Label : "";
                // The tick layout takes the first level (Flag1, Flag2, ...) whose ticks' labels
                // all fit, and a tick belongs to every level whose bit it has: so each tick is at
                // level 1, a labelled one at 2 too, a major label at 3 too (its grid line likewise).
                bool majorLabel = (point.LabelFlags & ChartColor.Major) != 0;
                Features priority = Features.Flag1 | (labelled ? Features.Flag2 : 0) | (majorLabel ? Features.Flag3 : 0);
                Features gridPriority = Features.Flag1 | ((point.TickFlags & ChartColor.Major) != 0 ? Features.Flag2 : 0) | (majorLabel ? Features.Flag3 : 0);
                ticks.Add(new PriorityLabel(point.Value, label, priority, gridPriority));
            }
            switch (axis)
            {
                case AxisLabel.AxisPlace.X:
                    SetXAxisTicks(ticks);
                    break;
                case AxisLabel.AxisPlace.Left:
                    SetLeftYAxisTicks(ticks);
                    break;
                default:
                    SetRightYAxisTicks(ticks);
                    ShowRightYAxis = true;
                    break;
            }
            Invalidate();
        }

        private void OnChartControlMouse(object sender, ChartMouseEventArgs e)
        {
            if (!IsInteractive) return;
            MouseEventKind kind;
            switch (e.Panel)
            {
                case global::Stage.Step1:
                case global::Stage.Step2:
                    kind = MouseEventKind.Click;
                    break;
                case global::Stage.Step3:
                    kind = MouseEventKind.Move;
                    break;
                case global::Stage.Step4:
                    kind = MouseEventKind.Release;
                    break;
                case global::Stage.Step5:
                    kind = MouseEventKind.Press;
                    break;
                default:
                    return;
            }
            var args = new ChartMouseArgs(kind, e.MouseArgs, ToArea(e.ChartArea), e.Plot1);
            MouseEvent?.Invoke(this, args);
            ChartMouse?.Invoke(this, args);
            if (kind == MouseEventKind.Move)
            {
                foreach (LayerForChart layer in Layers)
                {
                    layer.OnMouseMoved(args);
                }
            }
            if (kind == MouseEventKind.Click)
            {
                ChartClicked?.Invoke(this, args);
            }
        }

        // 008's hit regions: plot Down, x-axis band East, y-axis bands South/West, title Up,
        // the free border North.
        private static CursorKind2 ToArea(global::Direction region)
        {
            switch (region)
            {
                case global::Direction.Down:
                    return CursorKind2.PlotArea;
                case global::Direction.East:
                    return CursorKind2.XAxis;
                case global::Direction.South:
                case global::Direction.West:
                    return CursorKind2.YAxis;
                case global::Direction.Up:
                    return CursorKind2.Title;
                default:
                    return CursorKind2.ZoomableArea;
            }
        }
    }
}
