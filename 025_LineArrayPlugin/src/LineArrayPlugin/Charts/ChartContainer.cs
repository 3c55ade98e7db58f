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
    /// is then shown (ujbp) at the scaler's scale (ujbn, ujbo; sesv when they change). With ujbe
    /// the section keeps its aspect ratio, else it is stretched over the control. While Enabled,
    /// the wheel zooms (ZoomEnabled) and a drag with the middle or right button pans (PanEnabled)
    /// the requested section; attached chart elements get the shown section as it moves.
    /// </summary>
    internal class ChartContainer : ApplicationContext, IPainter
    {
        private const double ZoomStep = 1.2;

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

        public AxisKind Kind { get; set; }

        public AxisScale Scale { get; set; }

        public ChartSection Viewport => section;

        public ChartSection Range => section;

        public ChartSection View => section;

        public ChartSection Extent => section;

        public double ScaleX { get; set; } = 1d;

        public double ScaleY { get; set; } = 1d;

        public object AxisX { get; set; }

        public object AxisY { get; set; }

        public object Style { get; set; }

        public object GridOptions { get; set; }

        public IList<ElementVisu> Elements => elements;

        public IList<ChildrenHost> Hosts => hosts;

        public IList<IChartElement> Attached => attached;

        public Rectangle2 ujbp => shown;

        public Rectangle2 ujbg => requested;

        public double ujbn => scaler.Width;

        public double ujbo => scaler.Height;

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
            view = new Visualizer2DControl(this) { Enabled = enabled };
            if (background != null)
            {
                view.Background = background.Color;
            }

            view.ApplyCursor(cursor);
            view.Resized += OnResized;
            view.Scrolled += OnScrolled;
            view.ButtonPressed += OnButtonPressed;
            view.MouseMoved += OnMouseMoved;
            view.ButtonReleased += OnButtonReleased;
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
            painter.Paint(elements.ToList(), graphics, layout);
            painter.Paint(overlays.ToList(), graphics, layout);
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
            if (!enabled || !PanEnabled || (button != MouseButtonIndex.Middle && button != MouseButtonIndex.Right))
            {
                return;
            }

            panButton = button;
            panStart = scaler.Translate(pixel);
        }

        /// <summary>Moves the requested section so that the model point grabbed stays under the pointer.</summary>
        private void OnMouseMoved(Point2D pixel)
        {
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
