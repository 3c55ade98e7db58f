/*
 * Draws level-over-distance curves in a chart control. Markers from the bound change source are
 * kept if active and grouped by MeasurementSecond; each group becomes one polyline whose x is the
 * marker's transformed X position times the record's Length value and whose y is its Level. The
 * Bind and Set methods wire in collaborators, and their events lead to SetLineData, which rebuilds
 * linesData, and to SetAxisScales, which fits both axes, before Invalidate repaints. The X axis
 * follows either the viewport camera or the data; the Y axis follows either the data with a margin
 * or fixed values from axisconfig. The scale methods and the painter on layerForGrid both read
 * linesData, so lines must be rebuilt before scales are refit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ALSAZO.GUI;
using BRASATRA.Focus;

namespace LineArrayPlugin {
    /// <summary>
    /// The selection, styling and hit-test members of IChartElement have empty bodies here; the
    /// only interaction is the magnify click and RequestNavigation, both of which notify model.
    /// </summary>
    internal class LevelView : ChartBase, IChartElement {
        readonly IChangeReceiver model;
        readonly ThemeColor foreColor;
        readonly ThemeColor backColor;
        readonly ThemeColor textColor;
        readonly ThemeColor lineColor;
        readonly ThemeColor gridColor;
        readonly ThemeColor xText;
        readonly ThemeColor yText;
        readonly AnnotationList dataBounds = new AnnotationList();
        List<List<Point2D>> linesData = new List<List<Point2D>>();
        IRecordHolder project;
        IDualRangeSource axisconfig;
        IOrigin origin;

        /// <summary>
        /// Scale applied to every x value, read from the record's "Length" entry with 1 as the
        /// default.
        /// </summary>
        double multiplicationFaktor = 1.0d;
        /// <summary>
        /// Active markers from the last SourceChanged event; SourceReady empties the list.
        /// </summary>
        List<BeamMarker> gllMeasurements = new List<BeamMarker>();
        IExtentSource pointTransformation;
        IModeSource viewState;
        IBoundsSetting zoom;
        IEnvelope camera;
        IChangeSource source;

        private System.ComponentModel.IContainer components;
        private LayerForChart layerForLine;
        private LayerForChart layerForGrid;

        /// <summary>
        /// InitializeComponent runs first, so the theme colours fetched afterwards replace its
        /// fixed black and white defaults once Load calls MyThemeChanged.
        /// </summary>
        public LevelView(ThemeResources theme, IChangeReceiver model) {
            this.model = model;
            InitializeComponent();
            foreColor = theme.GetRgbaThemeBy("Charts_ForegroundColor");
            backColor = theme.GetRgbaThemeBy("Charts_BackroundColor");
            lineColor = theme.GetRgbaThemeBy("Charts_ForegroundColor");
            textColor = theme.GetRgbaThemeBy("Charts_ForegroundColor");
            xText = theme.GetRgbaThemeBy("Charts_ForegroundColor");
            yText = theme.GetRgbaThemeBy("Charts_ForegroundColor");
            gridColor = theme.GetRgbaThemeBy("Grid_Color");

            theme.MyThemeChanged += MyThemeChanged;
            Load += LevelViewLoad;

            // Registers this instance in a static slot, so the most recently constructed view is
            // the one reachable there.
            GlobalState.LevelView = this;
        }

        public event Action ValuesChanged;

        public void RequestNavigation() => MouseMagnify();

        public void ApplyStyle(IInteractionInput input) { }

        public void ApplyOutline(IInteractionInput input) { }

        public void ApplyFill(IInteractionInput input) { }

        public void ClearStyles() { }

        /// <summary>
        /// Replays a mouse move at the current cursor position in client coordinates, so the chart
        /// reacts as though the pointer had moved.
        /// </summary>
        public void SetRange(Point2D from, Point2D to) {
            var oldMousePosition = MousePosition;
            var oldMousePositionInControl = PointToClient(oldMousePosition);
            MouseEventArgs args = new MouseEventArgs(MouseButtons.None, 0, oldMousePositionInControl.X, oldMousePositionInControl.Y, 0); //not a real eventargs! no mouse operation really executed!

            OnMouseMove(args);
        }

        public void ResetSelection() { }

        public void InsertShape(IPlotSelection selection) { }

        public void RemoveShape(IPlotSelection selection) { }

        public bool TryHitTest(out ChartItem item) {
            item = null;
            return false;
        }

        public void FocusItem(AnnotationList bounds) { }

        public void MoveTo(double x, double y) { }

        AnnotationList IChartElement.Anchor => dataBounds;

        public void BindSource(IChangeSource source) {
            this.source = source;
            source.Changed += SourceChanged;
            source.Ready += SourceReady;
        }

        public void SetMapper(IExtentSource mapper) => pointTransformation = mapper;

        /// <summary>
        /// Reads the factor and unit straight away, so the axis caption and scaling are correct
        /// before the record first changes.
        /// </summary>
        public void BindSignal(IRecordHolder project) {
            this.project = project;
            project.Record.ValueModified += ValueModified;
            UpdateMultiplicationFaktor();
            UpdateXAxisLocation();
        }

        /// <summary>
        /// LowChanged refits both axes because HasLow decides how the X axis is scaled; the other
        /// three events only affect Y.
        /// </summary>
        public void BindAxisLimits(IDualRangeSource axisLimits) {
            axisconfig = axisLimits;
            axisconfig.LowChanged += ScalesChanged;
            axisconfig.HighChanged += YLimitsChanged;
            axisconfig.LowLimitChanged += YLimitsChanged;
            axisconfig.HighLimitChanged += YLimitsChanged;
        }

        public void BindZoom(IBoundsSetting zoom) {
            this.zoom = zoom;
            this.zoom.TopChanged += ScalesChanged;
        }

        public void BindViewport(IEnvelope camera) {
            this.camera = camera;
            this.camera.Changed += ScalesChanged;
        }

        public void SetViewState(IModeSource viewState) => this.viewState = viewState;

        public void SetModel(IOrigin origin) => this.origin = origin;

        private void YLimitsChanged() {
            SetYScale();
            Invalidate();
        }

        private void ScalesChanged() {
            SetAxisScales();
            Invalidate();
        }

        private void SourceReady() {
            gllMeasurements = new List<BeamMarker>();
            SetLineData();
            Invalidate();
        }

        /// <summary>
        /// The factor is updated before SetLineData because every stored x is multiplied by it, and
        /// the scales are refit afterwards because SetYAxisLimits and SetXAxisLenght read the new
        /// linesData.
        /// </summary>
        private void ValueModified() {
            UpdateMultiplicationFaktor();
            UpdateXAxisLocation();
            SetLineData();
            SetAxisScales();

            Invalidate();
        }

        /// <summary>
        /// The marker list is taken here, and the rebuild, which touches the axes and invalidates
        /// the control, is handed to UiDispatcher.Invoke.
        /// </summary>
        private void SourceChanged(object sender, ILayoutInfo args) {
            gllMeasurements = args.Layout.Markers.Where(marker => marker.IsActive).ToList();
            UiDispatcher.Invoke(RefreshLines);
        }

        private void UpdateMultiplicationFaktor() =>
            multiplicationFaktor = project.Record.GetValueOrDefault("Length", 1d);

        private void UpdateXAxisLocation() =>
            XAxis.Text = "D [" + project.Record.GetUnit("Length") + "]";

        private void YScale_Loc() => 
            YAxis.Text = Strings.levelAxisText;

        protected void SetAxisScales() {
            SetXScale();
            SetYScale();
        }

        /// <summary>
        /// Returns without change until axisconfig, viewState and zoom are all bound; with HasLow
        /// the range comes from the camera, otherwise from the data.
        /// </summary>
        private void SetXScale() {
            if(axisconfig == null || viewState == null || zoom == null)
                return;

            if(axisconfig.HasLow)
                SetXAxisMetric();
            else
                SetXAxisLenght();
        }

        /// <summary>
        /// Unlike SetXScale this has no null guard, so BindAxisLimits must come before any event
        /// that reaches it, such as ValueModified. With HasHigh the range is fitted to the data;
        /// otherwise it uses LowValue and HighValue.
        /// </summary>
        private void SetYScale() {
            if(axisconfig.HasHigh)
                SetYAxisLimits();
            else
                SetYAxisRange();
        }

        /// <summary>
        /// The range ends at the largest data x and starts at GetXAxisStart. With no points, max
        /// stays double.MinValue and SetXScales leaves the axis unchanged.
        /// </summary>
        private void SetXAxisLenght() {
            var min = double.MaxValue;
            var max = double.MinValue;
            foreach(var list in linesData)
                foreach(var coord in list) {
                    min = Math.Min(min, coord.CoordinateX);
                    max = Math.Max(max, coord.CoordinateX);
                }

            min = GetXAxisStart();
            SetXScales(min, max);
        }

        private double GetXAxisStart() {
            if(zoom.HasTop || viewState.Mode == Waveform.Triangle)
                return origin.Source.Location.CoordinateX * multiplicationFaktor;
            return 0d;
        }

        /// <summary>
        /// DpiX times 39.37 inches per metre gives pixels per metre, so camera.Attack over that
        /// converts pixels to the axis unit. Example: at 96 dpi the divisor is 3779.52; with Attack
        /// 3779.52 the factor is 1, and with Left 50, Decay 10, Release 0 and Right 450 the axis
        /// runs from 40 to 440, each multiplied by multiplicationFaktor.
        /// </summary>
        private void SetXAxisMetric() {
            double pixelDensity;
            using(Graphics graphics = CreateGraphics())
                pixelDensity = graphics.DpiX;

            var scalingFactor = camera.Attack / (pixelDensity * 39.37);
            var deltaPixel = (XAxis.Left - camera.Decay) * scalingFactor + camera.Release;

            SetXScales(deltaPixel * multiplicationFaktor, (((XAxis.Right - XAxis.Left) * scalingFactor) + deltaPixel) * multiplicationFaktor);
        }

        /// <summary>
        /// With no points, min starts above max and AddMargin turns the span infinite, so
        /// SetYScales rejects the range and the axis keeps its old limits.
        /// </summary>
        private void SetYAxisLimits() {
            var min = double.MaxValue;
            var max = double.MinValue;
            foreach(var list in linesData)
                foreach(var coord in list) {
                    min = Math.Min(min, coord.CoordinateY);
                    max = Math.Max(max, coord.CoordinateY);
                }

            AddMargin(ref min, ref max);
            SetYScales(min, max);
        }

        /// <summary>
        /// The maximum's margin uses the already lowered minimum. Example: 0 and 100 become −5 and
        /// 100 + 0.05 × 105 = 105.25.
        /// </summary>
        private static void AddMargin(ref double minimum, ref double maximum) {
            minimum -= 0.05 * (maximum - minimum);
            maximum = maximum + 0.05 * (maximum - minimum);
        }

        private void SetYAxisRange() => SetYScales(axisconfig.LowValue, axisconfig.HighValue);

        /// <summary>
        /// Empty or inverted ranges are ignored. The order of the two assignments keeps Minimum
        /// below Maximum after each one: when the new minimum is at or above the current maximum,
        /// the maximum is raised first.
        /// </summary>
        private void SetYScales(double minimum, double maximum) {
            if(minimum >= maximum) return;

            if(minimum < YAxis.Maximum) {
                YAxis.Minimum = (float)minimum;
                YAxis.Maximum = (float)maximum;
            } else {
                YAxis.Maximum = (float)maximum;
                YAxis.Minimum = (float)minimum;
            }
        }

        /// <summary>
        /// Same ordering rule as SetYScales; ValuesChanged is raised only when the X range was
        /// actually applied.
        /// </summary>
        private void SetXScales(double minimum, double maximum) {
            if(minimum >= maximum) return;

            if(minimum < XAxis.Maximum) {
                XAxis.Minimum = (float)minimum;
                XAxis.Maximum = (float)maximum;
            } else {
                XAxis.Maximum = (float)maximum;
                XAxis.Minimum = (float)minimum;
            }
            OnValuesChanged();
        }

        private void OnValuesChanged() => ValuesChanged?.Invoke();

        /// <summary>
        /// If any marker's Level is NaN the view shows no lines at all, not just a gap.
        /// </summary>
        private void SetLineData() {
            linesData = new List<List<Point2D>>();
            if(HasInvalidLevel())
                return;
            CalcLines();
        }

        /// <summary>
        /// Only the X of the transformed position is used; y is the marker's Level. Each group is
        /// sorted by x so the path runs left to right instead of in marker order.
        /// </summary>
        private void CalcLines() {
            var gllMeasurementsSecond = gllMeasurements;
            var groupingCol =
                from gllMeasurementSecond in gllMeasurementsSecond
                group gllMeasurementSecond by gllMeasurementSecond.MeasurementSecond;

            foreach(var gcSec in groupingCol) {
                var list = new List<Point2D>();
                foreach(var soundPaths in gcSec) {
                    var coordinate = pointTransformation.Extent.TransformMeterInPixelLoc(new Point3D(soundPaths.Position.X, soundPaths.Position.Y, soundPaths.Position.Z));
                    var newPointXAxis = new Point2D(coordinate.CoordinateX, soundPaths.Level);
                    var newPointXMultiplication = new Point2D(newPointXAxis.CoordinateX * multiplicationFaktor, newPointXAxis.CoordinateY);
                    list.Add(newPointXMultiplication);
                }

                list.Sort((a, b) => a.CoordinateX.CompareTo(b.CoordinateX));
                linesData.Add(list);
            }
        }

        private bool HasInvalidLevel() => gllMeasurements.Any(marker => double.IsNaN(marker.Level));

        /// <summary>
        /// Elements 0 and 3 of the transform matrix are its x and y scale factors; the inverse pen
        /// scale keeps the stroke one device pixel wide. A list with fewer than two points adds no
        /// segment and draws nothing.
        /// </summary>
        private void linesDataPainter(object sender, DrawEventArgs args) {
            var xFactor = 1 / args.Graphics.Transform.Elements[0]; // Compensate canvas scaling
            var yFactor = 1 / args.Graphics.Transform.Elements[3];

            foreach(var list in linesData) {
                var order = new GraphicsPath();
                for(var i = 0; i < list.Count - 1; i++)
                    order.AddLine((float)list[i].CoordinateX, (float)list[i].CoordinateY, (float)list[i + 1].CoordinateX, (float)list[i + 1].CoordinateY);

                using(var pen = new Pen(foreColor.MyColor, 1)) {
                    pen.ScaleTransform(xFactor, yFactor); // Compensate canvas scaling for constant dash size
                    args.Graphics.DrawPath(pen, order);
                }
            }
        }

        private void LevelViewLoad(object sender, EventArgs e) {
            YScale_Loc();
            MyThemeChanged();
        }

        /// <summary>
        /// Runs on Load and on every theme change, so colours set in InitializeComponent last only
        /// until the control loads.
        /// </summary>
        private void MyThemeChanged() {
            GridColor = gridColor.MyColor;
            ForeColor = foreColor.MyColor;
            PlotBackColor = backColor.MyColor;
            AxisTextColor = textColor.MyColor;
            AxisLineColor = lineColor.MyColor;
            XAxis.TextColor = xText.MyColor;
            YAxis.TextColor = yText.MyColor;

            Invalidate();
        }

        private void PlotMouseEvent(object sender, ChartMouseArgs args) {
            if(args.MouseEvent == MouseEventKind.MouseMove)
                PlotMouseMove(args.MouseMoveCursor);

            // A left click zooms only while the cursor is in magnify mode, which PlotMouseMove
            // also shows as a hand cursor.
            if(args.MouseEvent == MouseEventKind.MouseClick && args.MouseArgs.Button == MouseButtons.Left && args.MouseMoveCursor == CursorKind2.Magnify)
                MouseMagnify();
        }

        /// <summary>
        /// A paint pass to an off-screen bitmap runs before SetXScale, which reads XAxis.Left and
        /// XAxis.Right when camera scaling is active.
        /// </summary>
        private void ControlResize(object sender, EventArgs e) {
            ControlForReset();
            SetXScale();
            Invalidate();
        }

        /// <summary>
        /// Paints into a 1×1 bitmap with an empty clip rectangle, so nothing reaches the screen.
        /// </summary>
        private void ControlForReset() {
            var bmp = new System.Drawing.Bitmap(1, 1);
            var z = new PaintEventArgs(Graphics.FromImage(bmp), new System.Drawing.Rectangle());
            OnPaint(z);
        }

        private void PlotMouseMove(CursorKind2 moveCursor) => this.Cursor = moveCursor == CursorKind2.Magnify ? Cursors.Hand : Cursors.Default;

        private void MouseMagnify() => model.ReceiveChange(ChangeKind.AxisSystem);

        /// <summary>
        /// Unbind runs only once camera is bound, and it dereferences source, axisconfig, zoom and
        /// project too, so all of them must be bound by then.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing &&(components != null))
                components.Dispose();
            if(disposing && camera != null)
                Unbind();
            base.Dispose(disposing);
        }

        /// <summary>
        /// What the view was bound to outlives it (the side view's camera, a calculation that ends
        /// after the window has closed, the settings), so a disposed view answers none of it.
        /// </summary>
        private void Unbind() {
            camera.Changed -= ScalesChanged;
            source.Changed -= SourceChanged;
            source.Ready -= SourceReady;
            axisconfig.LowChanged -= ScalesChanged;
            axisconfig.HighChanged -= YLimitsChanged;
            axisconfig.LowLimitChanged -= YLimitsChanged;
            axisconfig.HighLimitChanged -= YLimitsChanged;
            zoom.TopChanged -= ScalesChanged;
            project.Record.ValueModified -= ValueModified;
        }

        /// <summary>
        /// The line painter is attached to layerForGrid, which is also the active layer;
        /// layerForLine gets no paint handler.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LevelView));
            AxisLabel generic1 = new AxisLabel();
            AxisLabel generic2 = new AxisLabel();
            layerForLine = new LayerForChart(components);
            layerForGrid = new LayerForChart(components);
            SuspendLayout();
            // 
            // layerForLine
            // 
            this.layerForLine.LayerType = LayerType.Shape;
            // 
            // layerForGrid
            // 
            this.layerForGrid.LayerType = LayerType.Shape;
            this.layerForGrid.UserPaint += linesDataPainter;
            // 
            // LevelView
            // 
            resources.ApplyResources(this, "$this");
            generic1.Text = "D [m]";
            generic1.TextColor = System.Drawing.Color.Black;
            generic1.UnitVisible = true;
            this.XAxis = generic1;
            generic2.Text = "Level [dB]";
            generic2.TextColor = System.Drawing.Color.Black;
            generic2.UnitVisible = true;
            this.YAxis = generic2;
            this.PlotBackColor = System.Drawing.Color.White;
            this.PlotPadding = new Padding(0, 5, 5, 0);
            this.ActiveLayer = layerForGrid;
            this.Layers.Add(layerForLine);
            this.Layers.Add(layerForGrid);
            this.Name = "LevelView";
            MouseEvent += PlotMouseEvent;
            Resize += ControlResize;
            ResumeLayout(false);
        }

        /// <summary>
        /// Runs through UiDispatcher from SourceChanged. Lines are rebuilt before scales because
        /// the data-driven ranges read linesData.
        /// </summary>
        private void RefreshLines() {
            SetLineData();
            SetAxisScales();
            Invalidate();
        }
    }
}
