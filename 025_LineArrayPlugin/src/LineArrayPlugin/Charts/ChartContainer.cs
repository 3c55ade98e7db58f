using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The 2-D canvas of a view (the chart container): 002's Visualizer2DControl hosts it, 026's
    /// AxisScaler maps the requested section (ujbg, also Viewport/Range/View/Extent) onto the
    /// control's pixels, and ChartPainter draws its visuals and overlays within the section that
    /// is then shown (ujbp) at the scaler's scale (ujbn, ujbo, in screen metres a model unit; sesv
    /// when they change). With ujbe the section keeps its aspect ratio, else it is stretched over
    /// the control. While Enabled, the wheel zooms (ZoomEnabled) and a drag with the middle or
    /// right button pans (PanEnabled) the requested section (StartPan starts one with another
    /// button); attached chart elements get the shown section as it moves. Without a background
    /// (ujbq) the canvas is transparent; highlighted visuals take HighlightColor.
    /// </summary>
    internal class ChartContainer : ApplicationContext, IPainter
    {
        private const double ZoomStep = 1.2;
        /// <summary>The screen's pixels a metre.</summary>
        internal static readonly double PixelsPerMetre = Units.coqu * 39.37007874015748;

        private readonly ChartSection section = new ChartSection();
        private readonly AxisScaler scaler = new AxisScaler();
        private readonly Rectangle2 requested;
        private readonly Rectangle2 shown;
        private readonly List<ElementVisu> elements = new List<ElementVisu>();
        private readonly List<ChildItem> overlays = new List<ChildItem>();
        private readonly List<ChildrenHost> hosts = new List<ChildrenHost>();
        private readonly List<IChartElement> attached = new List<IChartElement>();
        private Visualizer2DControl view;
        private bool enabled;
        private bool keepAspect;
        private ThemeColor background;
        private CursorKind cursor = CursorKind.CursorDefault;
        private MouseButtonIndex panButton = MouseButtonIndex.none;
        private Point2D panStart;
        private Point2D? pointer;

        public ChartContainer()
        {
            scaler.Placement = PlacementInfo.Stretch;
            requested = new Rectangle2(section.Start, section.End);
            shown = new Rectangle2(section.Start, section.End);
            scaler.Geometry.uudi(section.Start, section.End);
            section.Changed += () => requested.uudi(section.Start, section.End);
            requested.Changed += OnRequestedChanged;
            ((ExtentBox)scaler.Extent).AreaChanged += OnShownChanged;
            scaler.Modified += OnScaleChanged;
            OnShownChanged();
        }

        public event Action Changed;

        public event Action sesv;

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                if (view != null)
                {
                    view.Enabled = value;
                }
            }
        }

        public bool ZoomEnabled { get; set; }

        public bool PanEnabled { get; set; }

        /// <summary>
        /// No labels until a view asks for them (the top view, the array view and the visualizer
        /// do); the level view lays the canvas over its own chart, whose axes stay the labelled ones.
        /// </summary>
        public AxisKind Kind { get; set; } = AxisKind.Hidden;

        public AxisScale Scale { get; set; }

        public ChartSection Viewport => section;

        public ChartSection Range => section;

        public ChartSection View => section;

        public ChartSection Extent => section;

        /// <summary>
        /// The drawing scale the canvas shows its section at, its screen metres a model unit (ujbn,
        /// ujbo), so a picture of the section (SystemRenderer.CreateBitmap) comes out at the size it
        /// is shown (at 1:1 a side view of a hall was hundreds of thousands of pixels wide, past what
        /// GDI+ can hold).
        /// </summary>
        public double ScaleX => ujbn;

        public double ScaleY => ujbo;

        public object AxisX { get; set; }

        public object AxisY { get; set; }

        public object Style { get; set; }

        public object GridOptions { get; set; }

        public IList<ElementVisu> Elements => elements;

        public IList<ChildrenHost> Hosts => hosts;

        public IList<IChartElement> Attached => attached;

        public Rectangle2 ujbp => shown;

        public Rectangle2 ujbg => requested;

        /// <summary>
        /// The scale in x: the screen length a model unit takes, in metres (the scaler's pixels a
        /// unit over the screen's pixels a metre). Its reciprocal is the model length a metre of
        /// screen shows, by which the view's visuals size their marks and the grid its steps.
        /// </summary>
        public double ujbn => scaler.Width / PixelsPerMetre;

        public double ujbo => scaler.Height / PixelsPerMetre;

        public bool ujbe
        {
            get => keepAspect;
            set
            {
                keepAspect = value;
                scaler.Placement = value ? PlacementInfo.Uniform : PlacementInfo.Stretch;
                OnChanged();
            }
        }

        public AxisScale ujbj
        {
            get => Scale;
            set => Scale = value;
        }

        public AxisKind ujbm
        {
            get => Kind;
            set => Kind = value;
        }

        public brjg ujbh { get; set; }

        public ThemeColor ujbq
        {
            get => background;
            set
            {
                background = value;
                if (view != null && value != null)
                {
                    view.Background = value.Color;
                }
            }
        }

        public ThemeColor HighlightColor { get; set; }

        public object buvp() => GetView();

        public void buvn(IEnumerable<ChildItem> visuals) => AddVisuals(visuals);

        public void buvq(IChartElement element) => Attach(element);

        public void buvm(CursorKind kind)
        {
            cursor = kind;
            view?.ApplyCursor(kind);
        }

        public void AddOverlays(IEnumerable<ChildItem> items)
        {
            foreach (var item in items)
            {
                overlays.Add(item);
                Watch(item);
            }

            OnChanged();
        }

        public void RemoveOverlays(IEnumerable<AnnotationList> keys) => Remove(overlays, keys);

        public void AddElements(IEnumerable<ElementVisu> items)
        {
            foreach (var item in items)
            {
                elements.Add(item);
                Watch(item);
            }

            OnChanged();
        }

        public void AddVisuals(IEnumerable<ElementVisu> visuals) => AddElements(visuals);

        public void SetItems(IEnumerable<ElementVisu> items)
        {
            foreach (var item in elements)
            {
                Unwatch(item);
            }

            elements.Clear();
            AddElements(items);
        }

        public void RemoveElements(IEnumerable<FrameInfo> keys) => Remove(elements, keys);

        public void AddElement(ChildrenHost host)
        {
            hosts.Add(host);
            OnChanged();
        }

        public void Attach(IChartElement element)
        {
            attached.Add(element);
            OnChanged();
        }

        public object GetView() => view ?? CreateView();

        public object CreateView()
        {
            // Until a background is given, what lies under the canvas (the level view's plot it is
            // laid over) shows through.
            view = new Visualizer2DControl(this) { Enabled = enabled, SupportsTransparency = true };
            view.Background = background != null ? background.Color : System.Drawing.Color.Transparent;

            view.ApplyCursor(cursor);
            view.Resized += OnResized;
            view.Scrolled += OnScrolled;
            view.ButtonPressed += OnButtonPressed;
            view.MouseMoved += OnMouseMoved;
            view.ButtonReleased += OnButtonReleased;
            view.Exited += OnExited;
            OnResized();
            return view;
        }

        /// <summary>Draws the visuals, then the overlays over them, within the shown section.</summary>
        void IPainter.Paint(System.Drawing.Graphics graphics)
        {
            if (view == null || view.Width <= 0 || view.Height <= 0)
            {
                return;
            }

            var layout = new ChartLayout(view.Width, view.Height, AxisX, AxisY, new BoundingBox2(shown.Min, shown.Max),
                new Margins(0, 0, 0, 0), Style, ScaleX, ScaleY, Kind, GridOptions, Scale);
            var painter = new PainterProvider().GetPainter();
            painter.Highlight = HighlightColor;
            painter.Paint(elements.ToList(), graphics, layout);
            painter.Paint(overlays.ToList(), graphics, layout);
            PaintAxes(graphics, layout);
        }

        /// <summary>Drops the visuals (or overlays) with these identities.</summary>
        private void Remove(List<ChildItem> items, IEnumerable<FrameInfo> keys)
        {
            var gone = new HashSet<FrameInfo>(keys);
            foreach (var item in items.Where(item => gone.Contains(item.Frame)).ToList())
            {
                Unwatch(item);
                items.Remove(item);
            }

            OnChanged();
        }

        private void OnRequestedChanged()
        {
            section.SetRange(requested.Min, requested.Max);
            if (requested.Width > 0 && requested.Height > 0)
            {
                scaler.Geometry.uudi(requested.Min, requested.Max);
            }
        }

        private void OnShownChanged()
        {
            var extent = (PathData)scaler.Extent;
            shown.uudi(extent.siwj, extent.siwk);
            foreach (var element in attached.ToList())
            {
                element.SetRange(shown.Min, shown.Max);
            }

            OnChanged();
        }

        private void OnScaleChanged()
        {
            EventHelper.Raise(sesv);
        }

        private void OnResized()
        {
            scaler.Offset = new Tuple<int, int>(Math.Max(1, view.Width), Math.Max(1, view.Height));
        }

        /// <summary>Zooms the requested section about the pointer: in one step up, out one down.</summary>
        private void OnScrolled(MouseButtonIndex direction, Point2D pixel)
        {
            if (!enabled || !ZoomEnabled)
            {
                return;
            }

            double factor = direction == MouseButtonIndex.wheel_up ? 1 / ZoomStep : ZoomStep;
            Point2D centre = scaler.Translate(pixel);
            requested.uudi(
                new Point2D(centre.X + (requested.Min.X - centre.X) * factor, centre.Y + (requested.Min.Y - centre.Y) * factor),
                new Point2D(centre.X + (requested.Max.X - centre.X) * factor, centre.Y + (requested.Max.Y - centre.Y) * factor));
        }

        private void OnButtonPressed(MouseButtonIndex button, Point2D pixel)
        {
            if (button == MouseButtonIndex.Middle || button == MouseButtonIndex.Right)
            {
                Pan(button, pixel);
            }
        }

        /// <summary>
        /// Starts a pan with a button pressed at the control's pixel (x right, y down), as the
        /// middle and right buttons do: the requested section follows the pointer until the
        /// button is released. The top view pans so with the left button on its empty plan.
        /// </summary>
        public void StartPan(System.Windows.Forms.MouseButtons button, System.Drawing.Point pixel)
        {
            if (view != null)
            {
                Pan(MouseButtonMap.GetButtonCode(button), new Point2D(pixel.X, view.Height - pixel.Y));
            }
        }

        private void Pan(MouseButtonIndex button, Point2D pixel)
        {
            if (!enabled || !PanEnabled)
            {
                return;
            }

            panButton = button;
            panStart = scaler.Translate(pixel);
        }

        /// <summary>Moves the requested section so that the model point grabbed stays under the pointer.</summary>
        private void OnMouseMoved(Point2D pixel)
        {
            pointer = scaler.Translate(pixel);
            if (Kind == AxisKind.MousePosition)
            {
                view.Invalidate();
            }

            if (panButton == MouseButtonIndex.none)
            {
                return;
            }

            Point2D here = scaler.Translate(pixel);
            double dx = panStart.X - here.X;
            double dy = panStart.Y - here.Y;
            requested.uudi(new Point2D(requested.Min.X + dx, requested.Min.Y + dy), new Point2D(requested.Max.X + dx, requested.Max.Y + dy));
        }

        private void OnButtonReleased(MouseButtonIndex button, Point2D pixel)
        {
            if (button == panButton)
            {
                panButton = MouseButtonIndex.none;
            }
        }

        private void OnExited()
        {
            pointer = null;
            if (Kind == AxisKind.MousePosition)
            {
                view.Invalidate();
            }
        }

        /// <summary>
        /// The coordinate labels as Kind says: Default and Discrete mark the shown section's x
        /// along the bottom and y along the left edge (Discrete and an Integer scale at whole
        /// steps), MousePosition shows the pointer's coordinates beside it, Hidden nothing. The
        /// labels show the decimals ujbh asks for.
        /// </summary>
        private void PaintAxes(System.Drawing.Graphics graphics, ChartLayout layout)
        {
            if (Kind == AxisKind.Hidden)
            {
                return;
            }

            // Dark text on a light background, light on a dark one; without a background (the
            // canvas is transparent), in the canvas's text colour.
            var colour = background == null ? view.ForeColor : background.Color.GetBrightness() < 0.5f ? System.Drawing.Color.White : System.Drawing.Color.Black;
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8f))
            using (var brush = new System.Drawing.SolidBrush(colour))
            {
                if (Kind == AxisKind.MousePosition)
                {
                    if (pointer.HasValue)
                    {
                        var at = layout.ToPixel(pointer.Value);
                        graphics.DrawString(Label(pointer.Value.X, ujbh?.X) + "; " + Label(pointer.Value.Y, ujbh?.Y), font, brush, at.X + 12, at.Y + 12);
                    }

                    return;
                }

                bool whole = Kind == AxisKind.Discrete || Scale == AxisScale.Integer;
                foreach (double x in Ticks(shown.Min.X, shown.Max.X, layout.Width, whole))
                {
                    var at = layout.ToPixel(new Point2D(x, shown.Min.Y));
                    graphics.DrawLine(System.Drawing.Pens.Gray, at.X, at.Y, at.X, at.Y - 4);
                    graphics.DrawString(Label(x, whole ? 1 : ujbh?.X), font, brush, at.X + 2, at.Y - 4 - font.Height);
                }

                foreach (double y in Ticks(shown.Min.Y, shown.Max.Y, layout.Height, whole))
                {
                    var at = layout.ToPixel(new Point2D(shown.Min.X, y));
                    graphics.DrawLine(System.Drawing.Pens.Gray, at.X, at.Y, at.X + 4, at.Y);
                    graphics.DrawString(Label(y, whole ? 1 : ujbh?.Y), font, brush, at.X + 6, at.Y - font.Height);
                }
            }
        }

        // Steps of 1, 2 or 5 times a power of ten, about 80 pixels apart.
        private static IEnumerable<double> Ticks(double from, double to, int pixels, bool whole)
        {
            double span = to - from;
            if (!(span > 0) || pixels < 40 || double.IsInfinity(span))
            {
                yield break;
            }

            double rough = span * 80 / pixels;
            double power = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double step = new[] { 1d, 2d, 5d, 10d }.Select(f => f * power).First(s => s >= rough);
            if (whole)
            {
                step = Math.Max(1, Math.Round(step));
            }

            for (double tick = Math.Ceiling(from / step) * step; tick <= to; tick += step)
            {
                yield return tick;
            }
        }

        // A precision of 0.01 shows two decimals; none given shows two.
        private static string Label(double value, double? precision)
        {
            int decimals = precision.HasValue && precision.Value > 0 ? Math.Max(0, (int)Math.Ceiling(-Math.Log10(precision.Value) - 1e-9)) : 2;
            return value.ToString("F" + decimals, System.Globalization.CultureInfo.CurrentCulture);
        }

        // Every visual (and its child visuals) asks for a repaint when it changes.
        private void Watch(ChildItem item)
        {
            if (item is VisuBase visual)
            {
                visual.GeometryChanged += OnVisualChanged;
                visual.AppearanceChanged += OnVisualChanged;
                visual.VisibilityChanged += OnVisualChanged;
                visual.ChildrenAdded += OnChildrenAdded;
                visual.ChildrenRemoved += OnChildrenRemoved;
                foreach (var child in visual.Children.ToList())
                {
                    Watch(child);
                }
            }
            else if (item is OverlayBase overlay)
            {
                overlay.Changed += OnChanged;
                overlay.ChildrenAdded += OnOverlayChildrenAdded;
                overlay.ChildrenRemoved += OnOverlayChildrenRemoved;
                foreach (var child in overlay.Children.ToList())
                {
                    Watch(child);
                }
            }
        }

        private void Unwatch(ChildItem item)
        {
            if (item is VisuBase visual)
            {
                visual.GeometryChanged -= OnVisualChanged;
                visual.AppearanceChanged -= OnVisualChanged;
                visual.VisibilityChanged -= OnVisualChanged;
                visual.ChildrenAdded -= OnChildrenAdded;
                visual.ChildrenRemoved -= OnChildrenRemoved;
                foreach (var child in visual.Children.ToList())
                {
                    Unwatch(child);
                }
            }
            else if (item is OverlayBase overlay)
            {
                overlay.Changed -= OnChanged;
                overlay.ChildrenAdded -= OnOverlayChildrenAdded;
                overlay.ChildrenRemoved -= OnOverlayChildrenRemoved;
                foreach (var child in overlay.Children.ToList())
                {
                    Unwatch(child);
                }
            }
        }

        private void OnVisualChanged(VisuBase visual) => OnChanged();

        private void OnChildrenAdded(VisuBase visual, ICollection<ElementVisu> items)
        {
            OnOverlayChildrenAdded(items);
        }

        private void OnChildrenRemoved(VisuBase visual, ICollection<ElementVisu> items)
        {
            OnOverlayChildrenRemoved(items);
        }

        private void OnOverlayChildrenAdded(IEnumerable<ChildItem> items)
        {
            foreach (var item in items)
            {
                Watch(item);
            }

            OnChanged();
        }

        private void OnOverlayChildrenRemoved(IEnumerable<ChildItem> items)
        {
            foreach (var item in items)
            {
                Unwatch(item);
            }

            OnChanged();
        }

        private void OnChanged()
        {
            var control = view;
            if (control != null && !control.IsDisposed)
            {
                if (control.InvokeRequired)
                {
                    if (control.IsHandleCreated)
                    {
                        control.BeginInvoke(new Action(control.Invalidate));
                    }
                }
                else
                {
                    control.Invalidate();
                }
            }

            EventHelper.Raise(Changed);
        }
    }
}
