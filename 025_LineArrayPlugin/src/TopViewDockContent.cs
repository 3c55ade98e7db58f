using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using S4.SoundSources.DllInterfaceTypes;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// The top view: the project's plan seen from above, as the main window's document. Its canvas
    /// is the control of the top view's chart container (the signal holder's Signal), which shows
    /// the sound sources' visuals, zooms with the wheel about the pointer and pans with the middle
    /// and right buttons; the plan under them (PaintView: the background pictures, the level map
    /// of the mapping, the audience zones, receivers and section lines) is painted here in the
    /// container's transform and shows through the transparent canvas. Over it stand the colour
    /// legend (whose range follows the computed levels), an overview of the whole plan and a
    /// ruler; the level under the pointer goes to the status bar. Dragging the empty plan pans it
    /// through the container; a click selects the object under the pointer (for the
    /// project and, unless locked, for the side views), dragging it or one of its handles edits
    /// it, a double click asks for its properties, the arrow keys move and turn it, Delete deletes
    /// it. Its menu adds
    /// sources, receivers, audience zones and section lines (a zone or a line is drawn by a drag),
    /// copies a source and pastes its settings onto another, moves the
    /// origin, exports the picture and opens the options.
    /// </summary>
    internal class TopViewDockContent : DockContent, IImageSource, BitmapProvider
    {
        private const float HandleSize = 7f;
        private const float HitPixels = 5f;
        private const int OverviewWidth = 160;
        private const int OverviewHeight = 120;

        private readonly IObjectCollection highlighted;
        private readonly UndoRedoHandler history;
        private readonly IDockPanel theme;
        private readonly ISignalHolder sourceVisuals;
        private readonly IHasShape viewShape;
        private readonly Geometry.IRulerView ruler;
        private readonly IOpenerUntyped nameOpener;
        private readonly ColorSpectrumModel colorSpectrum;
        private readonly IProjectInfo projectInfo;
        private readonly IDataTransfer settingsTransfer;
        private readonly ILockable shownObject;
        private readonly IPositioned steps;
        private readonly IClipFactory clipFactory;
        private readonly IEntryFormatter sourceDialog;
        private readonly IRelationFactory sourceFactory;
        private readonly IPlacementWriter receiverWriter;
        private readonly IMessageSink pictures;
        private readonly IStepControl updateSuspender;
        private readonly ProjectImageRenderer renderer;
        private readonly ApplicationContext chart;
        private readonly Control canvas;
        private readonly ColorSpectrumControl legend;
        private readonly ToolTip toolTip;
        private readonly ContextMenuStrip contextMenu;
        private readonly ToolStripMenuItem addSourceItem;
        private readonly ToolStripMenuItem addReceiverItem;
        private readonly ToolStripMenuItem addZoneItem;
        private readonly ToolStripMenuItem addLineItem;
        private readonly ToolStripMenuItem copySourceItem;
        private readonly ToolStripMenuItem pasteSettingsItem;
        private readonly ToolStripMenuItem moveOriginItem;
        private readonly ToolStripMenuItem zoomToFitItem;
        private readonly ToolStripMenuItem exportPictureItem;
        private readonly ToolStripMenuItem copyPictureItem;
        private readonly ToolStripMenuItem optionsItem;

        private ProjectModel project;
        private IItemCollection2<ISectionItem> sources;
        private IScopedSession pointerLevel;
        private IConnector3 handleConnector;
        private IRowSource handleRows;
        private BitmapCache levelMap;
        // The levels the colour scale was last set from, set again when the first map after none comes.
        private ILayoutInfo scaledLevels;
        private INotice hoverNotice;
        // The manual colour scale's own range while a relative map moves the scale.
        private ColorBlendSettings manualRange;

        private bool followingSection;
        private bool overviewOpen;
        private bool colorLegendOpen;

        // The pointer: where a menu was opened (and the right button pressed), what a left press
        // grabbed.
        private PointF menuPoint;
        private Point? rightPress;
        private Point pressPixel;
        private PointF pressPoint;
        private DragHandle dragHandle;
        private int mouseHandleIndex = -1;
        private bool dragging;
        private bool placingReceiver;

        // The object being drawn by a drag: how a new one is made, how it joins the project, and
        // the one made at the press.
        private Func<ShapeElement> newObject;
        private Action<ShapeElement> addObject;
        private ShapeElement drawnObject;

        // The copied source and its session, whose settings a paste hands on.
        private IWorkspaceItem copiedSource;
        private IShapeWorkspace copiedSession;

        public TopViewDockContent(
            IObjectCollection highlightedObjects,
            UndoRedoHandler undoRedoHandler,
            IDockPanel themeManager,
            ISignalHolder soundSourceVisuals,
            IHasShape topViewShape,
            Geometry.IRulerView rulerView,
            IOpenerUntyped nameOpener,
            ColorSpectrumModel colorSpectrum,
            IProjectInfo projectInfo,
            IDataTransfer settingsTransfer,
            ILockable shownObject,
            IPositioned moveSteps,
            IClipFactory clipFactory,
            IEntryFormatter createSourceDialog,
            IRelationFactory sourceFactory,
            IPlacementWriter receiverWriter,
            IMessageSink backgroundPictures,
            IStepControl updateSuspender)
        {
            Guard.NotNull(highlightedObjects, "highlightedObjects");
            Guard.NotNull(undoRedoHandler, "undoRedoHandler");
            Guard.NotNull(themeManager, "themeManager");
            Guard.NotNull(soundSourceVisuals, "soundSourceVisuals");
            Guard.NotNull(topViewShape, "topViewShape");
            Guard.NotNull(colorSpectrum, "colorSpectrum");
            Guard.NotNull(projectInfo, "projectInfo");
            highlighted = highlightedObjects;
            history = undoRedoHandler;
            theme = themeManager;
            sourceVisuals = soundSourceVisuals;
            viewShape = topViewShape;
            ruler = rulerView;
            this.nameOpener = nameOpener;
            this.colorSpectrum = colorSpectrum;
            this.projectInfo = projectInfo;
            this.settingsTransfer = settingsTransfer;
            this.shownObject = shownObject;
            steps = moveSteps;
            this.clipFactory = clipFactory;
            sourceDialog = createSourceDialog;
            this.sourceFactory = sourceFactory;
            this.receiverWriter = receiverWriter;
            pictures = backgroundPictures;
            this.updateSuspender = updateSuspender;
            renderer = new ProjectImageRenderer(this, this, colorSpectrum, soundSourceVisuals, topViewShape,
                themeManager.GetColor("TopView_SoundSource_BackgroundColor"), themeManager.GetColor("TopView_SoundSource_OutlineColor"));

            Name = ViewNames.TopViewName;
            Text = "Top view";
            CloseButtonVisible = false;
            CloseButton = false;

            // The canvas is the top view's chart container's control: it zooms and pans while it
            // takes input, keeping the plan's proportions, and the plan painted here shows through.
            chart = (ApplicationContext)soundSourceVisuals.Input;
            chart.Enabled = true;
            chart.ujbe = true;
            chart.ujbp.vdjl += OnShownSectionChanged;
            canvas = (Control)soundSourceVisuals.Signal;
            ApplyThemeColors();
            canvas.TabStop = true;
            canvas.Paint += OnCanvasPaint;
            canvas.Resize += OnCanvasResize;
            canvas.MouseEnter += OnCanvasMouseEnter;
            canvas.MouseDown += OnCanvasMouseDown;
            canvas.MouseMove += OnCanvasMouseMove;
            canvas.MouseUp += OnCanvasMouseUp;
            canvas.MouseDoubleClick += OnCanvasMouseDoubleClick;
            canvas.MouseLeave += OnCanvasMouseLeave;
            canvas.KeyDown += OnCanvasKeyDown;
            canvas.PreviewKeyDown += OnCanvasPreviewKeyDown;

            // The legend stands at the plan's upper left corner, where the pictures of the plan
            // (ProjectImageRenderer) draw it too.
            legend = colorSpectrum.Start;
            legend.Location = new Point(4, 8);
            legend.Size = new Size(44, 240);
            legend.Visible = false;
            canvas.Controls.Add(legend);

            toolTip = new ToolTip();
            contextMenu = new ContextMenuStrip();
            addSourceItem = AddMenuItem("Add sound source...", OnAddSourceClick);
            addReceiverItem = AddMenuItem("Add receiver", OnAddReceiverClick);
            addZoneItem = AddMenuItem("Add audience zone", null);
            foreach (string zoneType in AudienceZoneState.ZoneTypeNames)
            {
                string type = zoneType;
                addZoneItem.DropDownItems.Add(zoneType, null, (sender, e) => BeginDrawing(() => AudienceZoneState.CreateZone(type), zone => project.Diagram.Add((AudienceZoneBase)zone)));
            }
            addLineItem = AddMenuItem("Add section line", (sender, e) => BeginDrawing(() => new LineSegment(), line => project.ItemSet.AddPlane((LineSegment)line)));
            contextMenu.Items.Add(new ToolStripSeparator());
            copySourceItem = AddMenuItem("Copy sound source", OnCopySourceClick);
            pasteSettingsItem = AddMenuItem("Paste sound source settings", OnPasteSettingsClick);
            contextMenu.Items.Add(new ToolStripSeparator());
            moveOriginItem = AddMenuItem("Move origin here...", OnMoveOriginClick);
            zoomToFitItem = AddMenuItem("Scale to fit", OnZoomToFitClick);
            contextMenu.Items.Add(new ToolStripSeparator());
            exportPictureItem = AddMenuItem(Strings.ExportPicture, OnExportPictureClick);
            copyPictureItem = AddMenuItem(Strings.CopyPictureToClipboard, OnCopyPictureClick);
            optionsItem = AddMenuItem("Options...", OnOptionsClick);
            contextMenu.Opening += OnContextMenuOpening;
            canvas.ContextMenuStrip = contextMenu;

            Controls.Add(canvas);
            if (ruler != null)
            {
                Control rulerControl = ruler.wsgw() as Control;
                if (rulerControl != null)
                {
                    Controls.Add(rulerControl);
                }
                ruler.wsgv(canvas);
                ruler.wsgs();
            }
            canvas.Parent.Paint += OnPlanPaint;

            theme.ThemeChanged += OnThemeChanged;
            theme.ColorsChanged += OnColorsChanged;
            colorSpectrum.Changed += OnColorSpectrumChanged;
            highlighted.ValueChanged += OnHighlightChanged;
            sourceVisuals.Input.Changed += OnVisualsChanged;
        }

        /// <summary>Raised when the selected object's properties are asked for (a double click).</summary>
        public event EventHandler PropertiesRequested;

        /// <summary>Raised with the system of a source placed or selected here.</summary>
        public event ObjectEventHandler EditRequested;

        /// <summary>Called when the view's options are asked for.</summary>
        public EventHandler OptionsRequestedHandler { get; set; }

        /// <summary>Called with the exported picture.</summary>
        public BitmapHandler ImageHandler { get; set; }

        /// <summary>Called with the plan point the origin is to be moved to.</summary>
        public PointHandler MoveOriginHandler { get; set; }

        /// <summary>The project shown.</summary>
        public ProjectModel Project
        {
            get { return project; }
            set
            {
                if (project == value)
                {
                    return;
                }
                Detach();
                project = value;
                if (project != null)
                {
                    project.Modified2 += OnProjectChanged;
                    project.Changed += OnProjectItemChanged;
                    project.Loaded += OnProjectLoaded;
                    project.Reloaded += OnSelectionChanged;
                    project.Refreshed += OnProjectRefreshed;
                    project.MappingBitmaps.Changed += OnLevelMapChanged;
                    project.ViewRange.edeb += OnLevelsComputed;
                }
                ZoomToFitContent(false);
                canvas.Invalidate();
            }
        }

        /// <summary>The project shown (under the name the picture renderer reads it by).</summary>
        public ProjectModel ldtc => project;

        /// <summary>The project's sources as sections; the view is redrawn as they come and go.</summary>
        public IItemCollection2<ISectionItem> Sources
        {
            get { return sources; }
            set
            {
                if (sources != null)
                {
                    sources.Added -= OnSourcesChanged;
                    sources.Removed -= OnSourcesChanged;
                }
                sources = value;
                if (sources != null)
                {
                    sources.Added += OnSourcesChanged;
                    sources.Removed += OnSourcesChanged;
                }
                canvas.Invalidate();
            }
        }

        public bool ShowRuler
        {
            get { return ruler != null && ruler.mkyz > 0; }
            set
            {
                if (ruler == null)
                {
                    return;
                }
                if (value)
                {
                    ruler.wsgr();
                }
                else
                {
                    ruler.wsgs();
                }
            }
        }

        /// <summary>Whether the overview of the whole plan is shown in the lower right corner.</summary>
        public bool OverviewOpen
        {
            get { return overviewOpen; }
            set
            {
                overviewOpen = value;
                canvas.Invalidate();
            }
        }

        /// <summary>Whether the colour legend is shown (while there is a level map to explain).</summary>
        public bool ColorLegendOpen
        {
            get { return colorLegendOpen; }
            set
            {
                colorLegendOpen = value;
                RefreshColorLegend();
            }
        }

        /// <summary>The plan point at the view's upper left corner; setting it pans the view.</summary>
        public PointF ViewOffset
        {
            get { return new PointF((float)chart.ujbp.Min.X, (float)chart.ujbp.Max.Y); }
            set { Shift(value.X - chart.ujbp.Min.X, value.Y - chart.ujbp.Max.Y); }
        }

        /// <summary>
        /// Fits the whole plan (the project's bounds with a tenth on each side) into the view: the
        /// container shows the section asked for whole and centred. With repaint the view is drawn
        /// at once.
        /// </summary>
        public void ZoomToFitContent(bool repaint)
        {
            if (project == null)
            {
                return;
            }
            RectangleF bounds = project.GetBounds();
            bounds.Inflate(bounds.Width * 0.1f + 0.5f, bounds.Height * 0.1f + 0.5f);
            chart.ujbg.uudi(new Point2D(bounds.Left, bounds.Top), new Point2D(bounds.Right, bounds.Bottom));
            if (repaint)
            {
                canvas.Update();
            }
        }

        /// <summary>Shows the legend as the mapping, its sources, its zones and its range allow.</summary>
        public void RefreshColorLegend()
        {
            legend.Visible = colorLegendOpen && IsLevelMapShown && colorSpectrum.CanMove;
            legend.Height = Math.Max(60, Math.Min(240, canvas.ClientSize.Height - 16));
            legend.Width = legend.PreferredSize.Width;
            legend.Invalidate();
            canvas.Invalidate();
        }

        /// <summary>The mapping settings changed: a map that is switched off is dropped.</summary>
        public void OnMappingRefresh(object sender, EventArgs e)
        {
            if (!MainWindow.AppSettings.MappingSettingsMappingOn)
            {
                SetLevelMap(null);
            }
            RefreshColorLegend();
        }

        /// <summary>Forgets the copied source.</summary>
        public void ClearCopiedSoundSource()
        {
            if (copiedSession != null)
            {
                copiedSession.Dispose();
            }
            copiedSession = null;
            copiedSource = null;
        }

        /// <summary>The window closes: the view lets go of the project and the services.</summary>
        public void CloseTopView()
        {
            ClearCopiedSoundSource();
            Detach();
            project = null;
            Sources = null;
            ReleaseMouseHandles();
            handleConnector = null;
            pointerLevel = null;
            ReleaseNotice();
            SetLevelMap(null);
            theme.ThemeChanged -= OnThemeChanged;
            theme.ColorsChanged -= OnColorsChanged;
            colorSpectrum.Changed -= OnColorSpectrumChanged;
            highlighted.ValueChanged -= OnHighlightChanged;
            sourceVisuals.Input.Changed -= OnVisualsChanged;
            chart.ujbp.vdjl -= OnShownSectionChanged;
            canvas.Controls.Remove(legend);
            Close();
        }

        /// <summary>What computes the level under the pointer and shows it with the position in the status bar.</summary>
        public void SetCursorCallback(IScopedSession session)
        {
            pointerLevel = session;
        }

        /// <summary>What follows the mouse handles of the selected plugin source.</summary>
        public void SetMouseHandleCallback(IConnector3 connector)
        {
            ReleaseMouseHandles();
            handleConnector = connector;
            ConnectMouseHandles();
        }

        /// <summary>A picture of the plan at the given size (the report's).</summary>
        public Bitmap RenderImage(int width, int height)
        {
            return renderer.RenderImage(width, height);
        }

        public bool HasImage()
        {
            return project != null && canvas.ClientSize.Width > 0 && canvas.ClientSize.Height > 0;
        }

        /// <summary>The plan as shown, with the sources and the legend.</summary>
        public Bitmap GetImage()
        {
            return renderer.RenderView();
        }

        public Bitmap CaptureImage(int width, int height)
        {
            return renderer.RenderImage(width, height);
        }

        /// <summary>The plan as shown, without the sources (their visuals are drawn over it).</summary>
        public Bitmap ufof()
        {
            Size size = canvas.ClientSize;
            Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.Transform = PlanToPixels();
                Rectangle area = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                PaintView(new PaintContext(new PaintEventArgs(graphics, area), false), area, Permissions.wapo | Permissions.wapp);
            }
            return bitmap;
        }

        /// <summary>
        /// Paints the plan in plan coordinates (the graphics' transform maps them onto the
        /// picture, y up) over the pixel area: with wapo the background pictures and the level
        /// map, with wapp the audience zones, section lines and receivers. On screen the hovered
        /// and selected objects stand out and the selected one shows its handles.
        /// </summary>
        public void PaintView(PaintContext context, RectangleF area, Permissions layers)
        {
            if (project == null)
            {
                return;
            }
            Graphics graphics = context.Graphics;
            RectangleF visible = ToPlan(graphics.Transform, area);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if ((layers & Permissions.wapo) != 0)
            {
                DrawPicture(graphics, project.Placement);
                foreach (AudienceZoneBase zone in project.Nodes)
                {
                    DrawPicture(graphics, zone.Placement);
                }
                foreach (LineSegment line in project.ItemSet.Items)
                {
                    DrawPicture(graphics, line.Placement);
                }
                DrawLevelMap(graphics, visible);
            }
            if ((layers & Permissions.wapp) != 0)
            {
                float unit = PixelSize(graphics);
                foreach (AudienceZoneBase zone in project.Nodes)
                {
                    DrawZone(graphics, zone, unit, context.OnScreen);
                }
                foreach (LineSegment line in project.ItemSet.Items)
                {
                    DrawLine(graphics, line, unit, context.OnScreen);
                }
                foreach (ReceiverModel receiver in project.Strokes)
                {
                    DrawReceiver(graphics, receiver, unit, context.OnScreen);
                }
                DrawLabels(graphics);
            }
            if (context.OnScreen)
            {
                DrawSelection(graphics, PixelSize(graphics));
                DrawDrawnObject(graphics, PixelSize(graphics));
            }
        }

        protected override string GetPersistString()
        {
            // The saved window layouts find the view by this key (MainWindow.GetDockContent).
            return ViewNames.TopViewName;
        }

        protected override void OnClosed(EventArgs e)
        {
            ClearCopiedSoundSource();
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
                contextMenu.Dispose();
                if (levelMap != null)
                {
                    levelMap.Dispose();
                    levelMap = null;
                }
            }
            base.Dispose(disposing);
        }

        private bool IsLevelMapShown
        {
            get
            {
                return MainWindow.AppSettings.MappingSettingsMappingOn && project != null && project.Validate() && project.ydqz.Count > 0;
            }
        }

        private ToolStripMenuItem AddMenuItem(string text, EventHandler onClick)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            if (onClick != null)
            {
                item.Click += onClick;
            }
            contextMenu.Items.Add(item);
            return item;
        }

        private void Detach()
        {
            if (project == null)
            {
                return;
            }
            project.Modified2 -= OnProjectChanged;
            project.Changed -= OnProjectItemChanged;
            project.Loaded -= OnProjectLoaded;
            project.Reloaded -= OnSelectionChanged;
            project.Refreshed -= OnProjectRefreshed;
            project.MappingBitmaps.Changed -= OnLevelMapChanged;
            project.ViewRange.edeb -= OnLevelsComputed;
        }

        #region The view: plan to pixels

        /// <summary>The container's scale in x (ujbn, screen metres a plan metre) in pixels a plan metre.</summary>
        private double PixelsPerPlanX => chart.ujbn * ChartContainer.PixelsPerMetre;

        private double PixelsPerPlanY => chart.ujbo * ChartContainer.PixelsPerMetre;

        /// <summary>
        /// Plan (x right, y up) to canvas pixels (x right, y down), as the container shows its
        /// section (ujbp) at its scales.
        /// </summary>
        private Matrix PlanToPixels()
        {
            Point2D shown = chart.ujbp.Min;
            return new Matrix((float)PixelsPerPlanX, 0f, 0f, -(float)PixelsPerPlanY, (float)(-shown.X * PixelsPerPlanX), (float)(canvas.ClientSize.Height + shown.Y * PixelsPerPlanY));
        }

        /// <summary>The plan point under a pixel of the canvas.</summary>
        private PointF ToPlan(Point pixel)
        {
            using (Matrix toPlan = PlanToPixels())
            {
                toPlan.Invert();
                return Apply(toPlan, pixel);
            }
        }

        private static RectangleF ToPlan(Matrix transform, RectangleF pixels)
        {
            using (Matrix inverse = transform.Clone())
            {
                if (!inverse.IsInvertible)
                {
                    return RectangleF.Empty;
                }
                inverse.Invert();
                PointF[] corners = { new PointF(pixels.Left, pixels.Top), new PointF(pixels.Right, pixels.Bottom) };
                inverse.TransformPoints(corners);
                return RectangleF.FromLTRB(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[0].Y, corners[1].Y),
                    Math.Max(corners[0].X, corners[1].X), Math.Max(corners[0].Y, corners[1].Y));
            }
        }

        /// <summary>One pixel in plan units, under the graphics' transform.</summary>
        private static float PixelSize(Graphics graphics)
        {
            float[] elements = graphics.Transform.Elements;
            float perUnit = (float)Math.Sqrt(elements[0] * elements[0] + elements[1] * elements[1]);
            return perUnit > 0 ? 1f / perUnit : 1f;
        }

        /// <summary>
        /// The section shown moved: the shape (whose range the container's section follows, and
        /// which the pictures take) and the ruler are told. The section the shape hands back to
        /// the container is the one shown, so what it raises again is not followed.
        /// </summary>
        private void OnShownSectionChanged()
        {
            if (followingSection)
            {
                return;
            }
            Point2D lowerLeft = chart.ujbp.Min;
            Point2D upperRight = chart.ujbp.Max;
            followingSection = true;
            viewShape.Shape.Position.uudi(lowerLeft, upperRight);
            followingSection = false;
            if (ruler != null)
            {
                ruler.wsgu(lowerLeft.X, lowerLeft.Y, upperRight.X, upperRight.Y);
            }
        }

        /// <summary>Moves the section asked of the container (and so the one shown) by plan metres.</summary>
        private void Shift(double dx, double dy)
        {
            Point2D min = chart.ujbg.Min;
            Point2D max = chart.ujbg.Max;
            chart.ujbg.uudi(new Point2D(min.X + dx, min.Y + dy), new Point2D(max.X + dx, max.Y + dy));
        }

        #endregion

        #region Painting

        /// <summary>
        /// The plan, under the canvas: the transparent canvas paints what lies under it (its
        /// parent, this or the ruler round it, with the graphics moved to the canvas's place)
        /// before the sources, so the plan stands in the canvas's place, on the view's background,
        /// in its transform.
        /// </summary>
        private void OnPlanPaint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            using (Brush background = new SolidBrush(BackColor))
            {
                graphics.FillRectangle(background, canvas.Bounds);
            }
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            // The canvas's area in the pixels painted into; the plan goes before the graphics' own
            // transform (set as the product: libgdiplus draws nothing in the clip after
            // MultiplyTransform).
            PointF[] area = { new PointF(canvas.Left, canvas.Top), new PointF(canvas.Right, canvas.Bottom) };
            using (Matrix pixels = graphics.Transform)
            using (Matrix plan = PlanToPixels())
            {
                pixels.TransformPoints(area);
                plan.Translate(canvas.Left, canvas.Top, MatrixOrder.Append);
                pixels.Multiply(plan, MatrixOrder.Prepend);
                graphics.Transform = pixels;
            }
            PaintView(new PaintContext(e, true), RectangleF.FromLTRB(area[0].X, area[0].Y, area[1].X, area[1].Y), Permissions.wapo | Permissions.wapp);
            graphics.Restore(state);
        }

        /// <summary>Over the sources the container has drawn: a plugin source's handles and the overview.</summary>
        private void OnCanvasPaint(object sender, PaintEventArgs e)
        {
            if (project == null)
            {
                return;
            }
            Graphics graphics = e.Graphics;
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            graphics.Transform = PlanToPixels();
            DrawMouseHandles(graphics, PixelSize(graphics));
            graphics.Restore(state);
            if (overviewOpen)
            {
                DrawOverview(graphics);
            }
        }

        private void DrawPicture(Graphics graphics, PlacementOptions placement)
        {
            if (placement == null || placement.Image == null)
            {
                return;
            }
            // The picture's scale: its two calibration points lie CalibrationLength metres apart.
            double height = new BitmapCalibration(placement).Height;
            if (double.IsNaN(height) || double.IsInfinity(height) || height <= 0)
            {
                return;
            }
            Bitmap image = placement.Image;
            float top = placement.OffsetY + (float)height;
            float right = placement.OffsetX + (float)(height * image.Width / image.Height);
            DrawOnPlan(graphics, image, new[] { new PointF(placement.OffsetX, top), new PointF(right, top), new PointF(placement.OffsetX, placement.OffsetY) });
        }

        /// <summary>
        /// Draws an image onto the plan points of its upper-left, upper-right and lower-left
        /// corners. The corners are taken to pixels here: Mono's DrawImage onto points leaves the
        /// plan transform out, and it blends the image's pixels whatever the interpolation mode;
        /// since the plan is not turned, the corners span a rectangle, and onto that Mono keeps
        /// the mode. A clip, in pixels, cuts the image to it.
        /// </summary>
        private static void DrawOnPlan(Graphics graphics, Image image, PointF[] corners, GraphicsPath clip = null)
        {
            using (Matrix plan = graphics.Transform)
            {
                plan.TransformPoints(corners);
            }
            var state = graphics.Save();
            graphics.ResetTransform();
            if (clip != null)
            {
                graphics.SetClip(clip, CombineMode.Intersect);
            }
            graphics.DrawImage(image, new RectangleF(corners[0].X, corners[0].Y, corners[1].X - corners[0].X, corners[2].Y - corners[0].Y));
            graphics.Restore(state);
        }

        /// <summary>The level map's height bands, the lower ones first, over the area they cover.</summary>
        private void DrawLevelMap(Graphics graphics, RectangleF visible)
        {
            BitmapCache map = levelMap;
            if (map == null || !IsLevelMapShown || map.Area.IsEmpty || !map.Area.IntersectsWith(visible))
            {
                return;
            }
            RectangleF area = map.Area;
            InterpolationMode interpolation = graphics.InterpolationMode;
            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            // The cells around the zones' edge points reach past the zones: the map is cut to them.
            using (GraphicsPath zones = new GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding))
            {
                foreach (AudienceZoneBase zone in project.Nodes)
                {
                    using (GraphicsPath path = zone.GetPath())
                    {
                        zones.AddPath(path, false);
                    }
                }
                zones.Transform(graphics.Transform);
                foreach (Alignment4 band in map.Bands.OrderBy(band => band))
                {
                    Bitmap bitmap = map[band];
                    if (bitmap != null)
                    {
                        // Rows run from the top of the area (its largest y) down.
                        DrawOnPlan(graphics, bitmap, new[] { new PointF(area.Left, area.Bottom), new PointF(area.Right, area.Bottom), new PointF(area.Left, area.Top) }, zones);
                    }
                }
            }
            graphics.InterpolationMode = interpolation;
        }

        private ColorRole RoleOf(object item)
        {
            bool selected = project != null && project.Parameters == item;
            bool hovered = highlighted.Value == item;
            if (selected && hovered)
            {
                return ColorRole.SelectedAndHighlighted;
            }
            if (selected)
            {
                return ColorRole.Selected;
            }
            return hovered ? ColorRole.Highlighted : ColorRole.Normal;
        }

        private void DrawZone(Graphics graphics, AudienceZoneBase zone, float unit, bool onScreen)
        {
            ColorRole role = onScreen ? RoleOf(zone) : ColorRole.Normal;
            float width = MainWindow.AppSettings.TopView_AudienceZone_OutlineWidth;
            if (role != ColorRole.Normal)
            {
                width = Math.Max(width, MainWindow.AppSettings.TopView_AudienceProfile_OutlineWidth_SelectedHover);
            }
            using (GraphicsPath path = zone.GetPath())
            using (Brush fill = new SolidBrush(theme.GetColor("TopView_AudienceZone_BackgroundColor").Palette[role]))
            using (Pen outline = new Pen(theme.GetColor("TopView_AudienceZone_OutlineColor").Palette[role], Math.Max(1f, width) * unit))
            {
                graphics.FillPath(fill, path);
                graphics.DrawPath(outline, path);
            }
        }

        private void DrawLine(Graphics graphics, LineSegment line, float unit, bool onScreen)
        {
            ColorRole role = onScreen ? RoleOf(line) : ColorRole.Normal;
            using (GraphicsPath path = line.GetPath())
            using (Pen pen = new Pen(theme.GetColor("SideView_AudienceArea_OutlineColor").Palette[role], 2f * unit) { DashStyle = DashStyle.Dash })
            {
                graphics.DrawPath(pen, path);
            }
        }

        private void DrawReceiver(Graphics graphics, ReceiverModel receiver, float unit, bool onScreen)
        {
            ColorRole role = onScreen ? RoleOf(receiver) : ColorRole.Normal;
            using (GraphicsPath path = receiver.GetPath())
            using (Pen circle = new Pen(theme.GetColor("Receiver_CircleColor").Palette[role], 1.5f * unit))
            {
                graphics.DrawPath(circle, path);
            }
        }

        /// <summary>
        /// The zones' names at their middle and the receivers' numbers beside them, in the
        /// edition's font, upright whatever the plan's transform.
        /// </summary>
        private void DrawLabels(Graphics graphics)
        {
            Matrix transform = graphics.Transform;
            List<KeyValuePair<string, PointF>> zoneLabels = new List<KeyValuePair<string, PointF>>();
            foreach (AudienceZoneBase zone in project.Nodes)
            {
                using (GraphicsPath path = zone.GetPath())
                {
                    RectangleF bounds = path.GetBounds();
                    zoneLabels.Add(new KeyValuePair<string, PointF>(zone.Label, new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f)));
                }
            }
            List<KeyValuePair<string, PointF>> receiverLabels = project.Strokes
                .Select(receiver => new KeyValuePair<string, PointF>(receiver.Number.ToString(), new PointF((float)receiver.Width, (float)receiver.Height)))
                .ToList();
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            graphics.ResetTransform();
            using (Brush zoneBrush = new SolidBrush(theme.GetColor("TopView_AudienceProfile_AreaLabelColor").Color))
            using (Brush receiverBrush = new SolidBrush(theme.GetColor("Receiver_NumberColor").Color))
            using (StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                foreach (KeyValuePair<string, PointF> label in zoneLabels)
                {
                    graphics.DrawString(label.Key, projectInfo.Font, zoneBrush, Apply(transform, label.Value), centred);
                }
                foreach (KeyValuePair<string, PointF> label in receiverLabels)
                {
                    PointF pixel = Apply(transform, label.Value);
                    graphics.DrawString(label.Key, projectInfo.Font, receiverBrush, pixel.X + 6f, pixel.Y - projectInfo.Font.Height - 2f);
                }
            }
            graphics.Restore(state);
            transform.Dispose();
        }

        private static PointF Apply(Matrix transform, PointF point)
        {
            PointF[] points = { point };
            transform.TransformPoints(points);
            return points[0];
        }

        /// <summary>The object a drag is drawing, dashed until it joins the project.</summary>
        private void DrawDrawnObject(Graphics graphics, float unit)
        {
            if (drawnObject == null)
            {
                return;
            }
            using (GraphicsPath path = drawnObject.GetPath())
            using (Pen pen = new Pen(theme.GetColor("TopView_AudienceZone_OutlineColor").Palette[ColorRole.Highlighted], 1.5f * unit) { DashStyle = DashStyle.Dash })
            {
                graphics.DrawPath(pen, path);
            }
        }

        /// <summary>The selected object's outline and its handles.</summary>
        private void DrawSelection(Graphics graphics, float unit)
        {
            ShapeElement selected = project.Parameters as ShapeElement;
            if (selected == null)
            {
                return;
            }
            Color outline = theme.GetColor("TopView_SoundSource_OutlineColor").Palette[ColorRole.Selected];
            using (GraphicsPath path = selected.GetPath())
            using (Pen pen = new Pen(outline, unit) { DashStyle = DashStyle.Dot })
            {
                graphics.DrawPath(pen, path);
            }
            float size = HandleSize * unit;
            using (Brush back = new SolidBrush(theme.GetColor("MouseHandleBackground").Color))
            using (Pen edge = new Pen(theme.GetColor("MouseHandleOutline").Color, unit))
            {
                foreach (DragHandle handle in HandlesOf(selected, unit))
                {
                    RectangleF box = new RectangleF((float)handle.X - size / 2f, (float)handle.Y - size / 2f, size, size);
                    graphics.FillRectangle(back, box);
                    graphics.DrawRectangle(edge, box.X, box.Y, box.Width, box.Height);
                }
            }
        }

        /// <summary>The line handles a plugin source offers: a marked start and its direction.</summary>
        private void DrawMouseHandles(Graphics graphics, float unit)
        {
            IMouseHandles handles = SelectedMouseHandles();
            if (handles == null)
            {
                return;
            }
            float size = HandleSize * unit;
            using (Pen line = new Pen(theme.GetColor("SideView_MouseHandleLine_Color").Color, unit))
            using (Brush back = new SolidBrush(theme.GetColor("MouseHandleBackground").Color))
            using (Pen edge = new Pen(theme.GetColor("MouseHandleOutline").Color, unit))
            {
                for (int i = 0; i < handles.GetMouseHandleCount(); i++)
                {
                    MouseHandlePropertiesLine handle = handles.GetMouseHandleProperties(i) as MouseHandlePropertiesLine;
                    if (handle == null)
                    {
                        continue;
                    }
                    double angle = handle.AngleDegrees * Math.PI / 180.0;
                    float length = 40f * unit;
                    PointF start = new PointF((float)handle.StartX, (float)handle.StartY);
                    graphics.DrawLine(line, start, new PointF(start.X + length * (float)Math.Cos(angle), start.Y + length * (float)Math.Sin(angle)));
                    graphics.FillEllipse(back, start.X - size / 2f, start.Y - size / 2f, size, size);
                    graphics.DrawEllipse(edge, start.X - size / 2f, start.Y - size / 2f, size, size);
                }
            }
        }

        /// <summary>The whole plan, small, with the section shown framed.</summary>
        private void DrawOverview(Graphics graphics)
        {
            if (project == null)
            {
                return;
            }
            Rectangle box = OverviewBox();
            RectangleF bounds = project.GetBounds();
            using (Brush background = new SolidBrush(BackColor))
            {
                graphics.FillRectangle(background, box);
            }
            graphics.DrawRectangle(Pens.Gray, box);
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            graphics.SetClip(box);
            graphics.Transform = OverviewMatrix(box, bounds);
            float unit = PixelSize(graphics);
            using (Pen pen = new Pen(theme.GetColor("TopView_AudienceZone_OutlineColor").Color, unit))
            {
                foreach (IShapeModel shape in project.GetShapes())
                {
                    ShapeElement element = shape as ShapeElement;
                    if (element != null)
                    {
                        using (GraphicsPath path = element.GetPath())
                        {
                            graphics.DrawPath(pen, path);
                        }
                    }
                }
            }
            Rectangle2 shown = chart.ujbp;
            using (Pen frame = new Pen(Color.Red, 2f * unit))
            {
                graphics.DrawRectangle(frame, (float)shown.Min.X, (float)shown.Min.Y, (float)shown.Width, (float)shown.Height);
            }
            graphics.Restore(state);
        }

        private Rectangle OverviewBox()
        {
            Size size = canvas.ClientSize;
            return new Rectangle(size.Width - OverviewWidth - 8, size.Height - OverviewHeight - 8, OverviewWidth, OverviewHeight);
        }

        private static Matrix OverviewMatrix(Rectangle box, RectangleF bounds)
        {
            float fit = Math.Min(box.Width / Math.Max(bounds.Width, 0.001f), box.Height / Math.Max(bounds.Height, 0.001f)) * 0.9f;
            float left = box.X + (box.Width - bounds.Width * fit) / 2f;
            float top = box.Y + (box.Height - bounds.Height * fit) / 2f;
            return new Matrix(fit, 0f, 0f, -fit, left - bounds.X * fit, top + bounds.Bottom * fit);
        }

        #endregion

        #region The pointer

        /// <summary>
        /// The object under the pixel: the selected one first, then receivers, sources, lines and
        /// zones, but a selected zone only first among the zones, so what stands in it is hit. A
        /// zone is hit inside it or within a few pixels of its areas, a line within a few pixels
        /// of it (their own tests), another object where its outline, taken to pixels, passes
        /// within a few pixels. A source is hit within half a metre (or a few pixels) of where it
        /// stands, as a line array has no outline in the plan.
        /// </summary>
        private ShapeElement HitTest(Point pixel)
        {
            PointF point = ToPlan(pixel);
            double tolerance = HitPixels / PixelsPerPlanX;
            double sourceRadius = Math.Max(0.5, 2 * tolerance);
            ShapeElement selected = project.Parameters as ShapeElement;
            IEnumerable<ShapeElement> candidates = new[] { selected }.Where(shape => !(shape is AudienceZoneBase))
                .Concat(project.Strokes)
                .Concat(project.Views.OfType<ShapeElement>())
                .Concat(project.ItemSet.Items)
                .Concat(new[] { selected }.OfType<AudienceZoneBase>())
                .Concat(project.Nodes.AsEnumerable().Reverse());
            using (Matrix toPixels = PlanToPixels())
            using (Pen pen = new Pen(Color.Black, 2f * HitPixels))
            {
                foreach (ShapeElement shape in candidates.Where(shape => shape != null))
                {
                    IWorkspaceItem source = shape as IWorkspaceItem;
                    if (source != null && Math.Abs(source.Width - point.X) <= sourceRadius && Math.Abs(source.Height - point.Y) <= sourceRadius)
                    {
                        return shape;
                    }
                    AudienceZoneBase zone = shape as AudienceZoneBase;
                    if (zone != null)
                    {
                        if (zone.ContainsPoint(point) || zone.TestRegionHit(point.X, point.Y, tolerance))
                        {
                            return shape;
                        }
                        continue;
                    }
                    LineSegment line = shape as LineSegment;
                    if (line != null)
                    {
                        if (line.IsNear(point, 1 / PixelsPerPlanX, HitPixels))
                        {
                            return shape;
                        }
                        continue;
                    }
                    using (GraphicsPath path = shape.GetPath())
                    {
                        path.Transform(toPixels);
                        if (path.IsVisible(pixel) || path.IsOutlineVisible(pixel, pen))
                        {
                            return shape;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>Whether a plan point stands within a handle's size of the pixel.</summary>
        private bool IsUnder(double x, double y, Point pixel)
        {
            using (Matrix toPixels = PlanToPixels())
            {
                PointF at = Apply(toPixels, new PointF((float)x, (float)y));
                return Math.Abs(at.X - pixel.X) <= HandleSize && Math.Abs(at.Y - pixel.Y) <= HandleSize;
            }
        }

        /// <summary>The selected object's handle under the pixel; hit is the object there (HitTest).</summary>
        private DragHandle HandleAt(Point pixel, ShapeElement hit)
        {
            ShapeElement selected = project.Parameters as ShapeElement;
            if (selected == null)
            {
                return null;
            }
            // An inactive handle (a move handle) gives way to another object under it.
            return HandlesOf(selected, 1 / PixelsPerPlanX).FirstOrDefault(handle => IsUnder(handle.X, handle.Y, pixel) && (handle.isActive || hit == null || hit == selected));
        }

        /// <summary>
        /// The object's handles, where those set out from it (a line's turning handle, a zone's)
        /// take their offset in pixels: their Factor is the plan metres a pixel.
        /// </summary>
        private static List<DragHandle> HandlesOf(ShapeElement shape, double metresPerPixel)
        {
            List<DragHandle> handles = shape.GetChildren();
            foreach (SkewedHandle handle in handles.OfType<SkewedHandle>())
            {
                handle.Factor = metresPerPixel;
            }
            foreach (ScaledHandle handle in handles.OfType<ScaledHandle>())
            {
                handle.Factor = metresPerPixel;
            }
            return handles;
        }

        private int MouseHandleAt(Point pixel)
        {
            IMouseHandles handles = SelectedMouseHandles();
            if (handles == null)
            {
                return -1;
            }
            for (int i = 0; i < handles.GetMouseHandleCount(); i++)
            {
                MouseHandlePropertiesLine handle = handles.GetMouseHandleProperties(i) as MouseHandlePropertiesLine;
                if (handle != null && IsUnder(handle.StartX, handle.StartY, pixel))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The pointer over the plan: the canvas takes the focus, so the wheel zooms it without a click first.</summary>
        private void OnCanvasMouseEnter(object sender, EventArgs e)
        {
            if (!canvas.Focused && canvas.TopLevelControl != null && canvas.TopLevelControl.ContainsFocus)
            {
                canvas.Focus();
            }
        }

        private void OnCanvasMouseDown(object sender, MouseEventArgs e)
        {
            canvas.Focus();
            PointF point = ToPlan(e.Location);
            menuPoint = point;
            rightPress = e.Button == MouseButtons.Right ? e.Location : (Point?)null;
            // The container pans with the middle and right buttons itself.
            if (project == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            if (overviewOpen && OverviewBox().Contains(e.Location))
            {
                CentreOnOverview(e.Location);
                return;
            }
            pressPixel = e.Location;
            pressPoint = point;
            if (placingReceiver)
            {
                return;
            }
            if (newObject != null)
            {
                drawnObject = newObject();
                drawnObject.Drag(point, point, null, false);
                return;
            }
            mouseHandleIndex = MouseHandleAt(e.Location);
            if (mouseHandleIndex >= 0)
            {
                BeginEdit();
                return;
            }
            ShapeElement hit = HitTest(e.Location);
            dragHandle = HandleAt(e.Location, hit);
            if (dragHandle == null)
            {
                if (hit == null)
                {
                    chart.StartPan(e.Button, e.Location);
                    canvas.Cursor = Cursors.SizeAll;
                    return;
                }
                Select(hit);
                // The handles are brought to where the object stands before its own is dragged.
                hit.GetChildren();
                dragHandle = hit.Owner;
            }
            if (dragHandle != null)
            {
                dragHandle.BeginDrag(point.X, point.Y);
                BeginEdit();
            }
        }

        private void OnCanvasMouseMove(object sender, MouseEventArgs e)
        {
            if (project == null)
            {
                return;
            }
            PointF point = ToPlan(e.Location);
            if (dragging)
            {
                if (mouseHandleIndex >= 0)
                {
                    MoveMouseHandle(point, false);
                }
                else if (dragHandle != null)
                {
                    dragHandle.UpdateDrag(point.X, point.Y, ModifierKeys == Keys.Control, null, false);
                }
                canvas.Invalidate();
                return;
            }
            if (drawnObject != null)
            {
                drawnObject.Drag(pressPoint, point, null, ModifierKeys == Keys.Control);
                canvas.Invalidate();
                return;
            }
            if (e.Button != MouseButtons.None && !placingReceiver)
            {
                // The container pans.
                return;
            }
            if (placingReceiver || newObject != null)
            {
                canvas.Cursor = Cursors.Cross;
                return;
            }
            if (pointerLevel != null)
            {
                // The level at the sitting audience's ear height under the pointer goes to the
                // status bar.
                pointerLevel.Begin(new Point3D(point.X, point.Y, project.Zoom));
            }
            UpdateHover(e.Location);
        }

        private void OnCanvasMouseUp(object sender, MouseEventArgs e)
        {
            if (project == null)
            {
                return;
            }
            PointF point = ToPlan(e.Location);
            if (e.Button == MouseButtons.Left && placingReceiver)
            {
                placingReceiver = false;
                canvas.Cursor = Cursors.Default;
                PlaceReceiver(pressPoint, point);
                return;
            }
            if (e.Button == MouseButtons.Left && drawnObject != null)
            {
                FinishDrawing(point, ModifierKeys == Keys.Control);
                return;
            }
            if (!dragging)
            {
                // A pan of the container ends.
                canvas.Cursor = Cursors.Default;
                return;
            }
            if (mouseHandleIndex >= 0)
            {
                MoveMouseHandle(point, true);
            }
            else if (dragHandle != null)
            {
                dragHandle.UpdateDrag(point.X, point.Y, ModifierKeys == Keys.Control, null, true);
            }
            EndEdit();
        }

        private void OnCanvasMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (project != null && e.Button == MouseButtons.Left && HitTest(e.Location) != null)
            {
                PropertiesRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnCanvasMouseLeave(object sender, EventArgs e)
        {
            if (pointerLevel != null)
            {
                pointerLevel.End();
            }
            if (highlighted.Value != null)
            {
                highlighted.Clear();
            }
            ReleaseNotice();
            toolTip.SetToolTip(canvas, null);
        }

        /// <summary>Centres the view on the plan point under the overview's pixel.</summary>
        private void CentreOnOverview(Point pixel)
        {
            Rectangle box = OverviewBox();
            using (Matrix matrix = OverviewMatrix(box, project.GetBounds()))
            {
                matrix.Invert();
                PointF centre = Apply(matrix, pixel);
                Rectangle2 shown = chart.ujbp;
                Shift(centre.X - (shown.Min.X + shown.Max.X) / 2, centre.Y - (shown.Min.Y + shown.Max.Y) / 2);
            }
        }

        /// <summary>Highlights the object under the pointer and names it in the tool tip.</summary>
        private void UpdateHover(Point pixel)
        {
            PointF point = ToPlan(pixel);
            ShapeElement hit = HitTest(pixel);
            DragHandle handle = HandleAt(pixel, hit);
            if (handle != null)
            {
                canvas.Cursor = handle.GetCursor(point.X, point.Y, HandleSize / PixelsPerPlanX, ModifierKeys == Keys.Control);
            }
            else
            {
                canvas.Cursor = hit != null ? hit.GetCursor(point.X, point.Y, 0, false) : Cursors.Default;
            }
            if (highlighted.Value == (object)hit)
            {
                return;
            }
            if (hit == null)
            {
                highlighted.Clear();
            }
            else
            {
                highlighted.Add(hit);
            }
            ReleaseNotice();
            if (hit != null && nameOpener != null)
            {
                hoverNotice = nameOpener.Open(hit);
                hoverNotice.Message += OnHoverNameChanged;
                toolTip.SetToolTip(canvas, hoverNotice.Label);
            }
            else
            {
                toolTip.SetToolTip(canvas, null);
            }
        }

        private void OnHoverNameChanged(string name)
        {
            ResourceLoader.Dispatch(() => toolTip.SetToolTip(canvas, name));
        }

        private void ReleaseNotice()
        {
            if (hoverNotice != null)
            {
                hoverNotice.Message -= OnHoverNameChanged;
                hoverNotice = null;
            }
        }

        private void OnCanvasPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The arrow keys move the selection rather than the focus.
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// The arrow keys move the selected object by the move step; with Ctrl, left and right
        /// turn a selected source by the rotation step. Ctrl+C copies a source, Ctrl+V pastes its
        /// settings, Escape ends placing a receiver, Delete deletes the selected object.
        /// </summary>
        private void OnCanvasKeyDown(object sender, KeyEventArgs e)
        {
            if (project == null)
            {
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                placingReceiver = false;
                EndDrawing();
                canvas.Cursor = Cursors.Default;
                canvas.Invalidate();
                return;
            }
            if (e.Control && e.KeyCode == Keys.C)
            {
                CopySelectedSource();
                return;
            }
            if (e.Control && e.KeyCode == Keys.V)
            {
                PasteSettings();
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                BeginEdit();
                project.DeleteSelected();
                EndEdit();
                return;
            }
            ShapeElement selected = project.Parameters as ShapeElement;
            if (selected == null || steps == null)
            {
                return;
            }
            double dx = 0;
            double dy = 0;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    dx = -steps.X;
                    break;
                case Keys.Right:
                    dx = steps.X;
                    break;
                case Keys.Up:
                    dy = steps.X;
                    break;
                case Keys.Down:
                    dy = -steps.X;
                    break;
                default:
                    return;
            }
            e.Handled = true;
            IWorkspaceItem source = selected as IWorkspaceItem;
            if (e.Control && source != null && dx != 0)
            {
                BeginEdit();
                source.Mode.Horizontal.Radians += dx < 0 ? steps.Y : -steps.Y;
                source.Update(this, ChangeFlags.Rotation, ProjectChangedStage.FromGUI);
                EndEdit();
                return;
            }
            selected.GetChildren();
            DragHandle handle = selected.Owner;
            if (handle == null)
            {
                return;
            }
            // A nudge is a drag by one step: the step moves the object, the end finishes the edit.
            BeginEdit();
            double x = handle.X + dx;
            double y = handle.Y + dy;
            handle.BeginDrag(handle.X, handle.Y);
            handle.UpdateDrag(x, y, false, null, false);
            handle.UpdateDrag(x, y, false, null, true);
            EndEdit();
        }

        #endregion

        #region Editing

        /// <summary>Selects the object for the project (the side views follow it, OnSelectionChanged).</summary>
        private void Select(ShapeElement shape)
        {
            project.Attach(this, shape);
        }

        private void BeginEdit()
        {
            dragging = true;
            history.nlma();
            if (updateSuspender != null)
            {
                updateSuspender.StepUp();
            }
        }

        /// <summary>The edit is over: one undo step, the held-back updates, the pictures refreshed.</summary>
        private void EndEdit()
        {
            dragging = false;
            dragHandle = null;
            mouseHandleIndex = -1;
            if (updateSuspender != null)
            {
                updateSuspender.StepDown();
            }
            history.nlly();
            history.nlmb();
            if (pictures != null)
            {
                pictures.ReportIdle();
            }
            canvas.Invalidate();
        }

        private IMouseHandles SelectedMouseHandles()
        {
            IWorkspaceItem source = project == null ? null : project.Parameters as IWorkspaceItem;
            return source == null ? null : source.Mouse;
        }

        private void MoveMouseHandle(PointF point, bool finished)
        {
            IMouseHandles handles = SelectedMouseHandles();
            MouseHandlePropertiesLine handle = handles == null ? null : handles.GetMouseHandleProperties(mouseHandleIndex) as MouseHandlePropertiesLine;
            if (handle == null)
            {
                return;
            }
            handles.SetMouseHandleProperties(mouseHandleIndex, new MouseHandlePropertiesLine { StartX = point.X, StartY = point.Y, AngleDegrees = handle.AngleDegrees }, finished);
        }

        /// <summary>Follows the handle set of the selected plugin source, redrawing as it changes.</summary>
        private void ConnectMouseHandles()
        {
            IMouseHandles handles = SelectedMouseHandles();
            if (handleConnector == null || handles == null)
            {
                return;
            }
            handleRows = handleConnector.Connect(handles);
            handleRows.Added += OnMouseHandlesChanged;
            handleRows.Removed += OnMouseHandlesChanged;
        }

        private void ReleaseMouseHandles()
        {
            if (handleRows != null)
            {
                handleRows.Added -= OnMouseHandlesChanged;
                handleRows.Removed -= OnMouseHandlesChanged;
                handleRows = null;
            }
        }

        private void OnMouseHandlesChanged(IEnumerable<SourceAssignment> assignments)
        {
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A drag with the right button pans the container: its release opens no menu.
            Point release = canvas.PointToClient(MousePosition);
            if (rightPress.HasValue && (Math.Abs(release.X - rightPress.Value.X) > SystemInformation.DragSize.Width || Math.Abs(release.Y - rightPress.Value.Y) > SystemInformation.DragSize.Height))
            {
                rightPress = null;
                e.Cancel = true;
                return;
            }
            rightPress = null;
            bool hasProject = project != null;
            IWorkspaceItem selectedSource = hasProject ? project.Parameters as IWorkspaceItem : null;
            addSourceItem.Enabled = hasProject && sourceDialog != null && sourceFactory != null;
            addReceiverItem.Enabled = hasProject && receiverWriter != null;
            addZoneItem.Enabled = hasProject;
            addLineItem.Enabled = hasProject;
            copySourceItem.Enabled = selectedSource is LinearArraySource && clipFactory != null;
            pasteSettingsItem.Enabled = copiedSource != null && selectedSource != null && selectedSource != copiedSource && settingsTransfer != null;
            moveOriginItem.Enabled = hasProject && MoveOriginHandler != null;
            zoomToFitItem.Enabled = hasProject;
            exportPictureItem.Enabled = HasImage() && ImageHandler != null;
            copyPictureItem.Enabled = HasImage();
            optionsItem.Enabled = OptionsRequestedHandler != null;
        }

        /// <summary>Asks for a system and places a new source of it where the menu was opened.</summary>
        private void OnAddSourceClick(object sender, EventArgs e)
        {
            IWorkspaceItem source;
            using (CreateSoundSourceController controller = sourceDialog.CreateFormatter())
            {
                OptionalValue<IEntry> entry = controller.CollectEntries();
                if (entry.mypk)
                {
                    return;
                }
                source = sourceFactory.CreateRelation(entry.mypi, project.Layout, project.Canvas.pwvy);
            }
            if (source == null)
            {
                return;
            }
            source.Settings.X = menuPoint.X;
            source.Settings.Y = menuPoint.Y;
            source.Settings.lghs = MainWindow.AppSettings.SoundSourceDefaultHeight;
            EditRequested?.Invoke(this, source.Info);
            history.nlma();
            if (project.Layout.vgns(source, null))
            {
                project.Attach(this, source);
                history.nlly();
            }
            history.nlmb();
            canvas.Invalidate();
        }

        /// <summary>The next left drag draws a new object from where it starts to where it ends.</summary>
        private void BeginDrawing(Func<ShapeElement> create, Action<ShapeElement> add)
        {
            placingReceiver = false;
            newObject = create;
            addObject = add;
            canvas.Cursor = Cursors.Cross;
        }

        /// <summary>
        /// The drawn object takes its final shape and joins the project selected, as one undo
        /// step; a drag that did not move draws nothing.
        /// </summary>
        private void FinishDrawing(PointF end, bool constrained)
        {
            ShapeElement drawn = drawnObject;
            Action<ShapeElement> add = addObject;
            EndDrawing();
            canvas.Cursor = Cursors.Default;
            if (end == pressPoint)
            {
                canvas.Invalidate();
                return;
            }
            drawn.Drag(pressPoint, end, null, constrained);
            history.nlma();
            add(drawn);
            Select(drawn);
            history.nlly();
            history.nlmb();
            canvas.Invalidate();
        }

        private void EndDrawing()
        {
            newObject = null;
            addObject = null;
            drawnObject = null;
        }

        /// <summary>The next left drag places a receiver: where it starts, facing where it ends.</summary>
        private void OnAddReceiverClick(object sender, EventArgs e)
        {
            EndDrawing();
            placingReceiver = true;
            canvas.Cursor = Cursors.Cross;
        }

        private void PlaceReceiver(PointF position, PointF end)
        {
            PointF facing = new PointF(end.X - position.X, end.Y - position.Y);
            if (facing.X == 0 && facing.Y == 0)
            {
                facing = new PointF(1f, 0f);
            }
            history.nlma();
            // The receiver stands at the sitting audience's ear height.
            receiverWriter.AddLabel(new Point3D(position.X, position.Y, project.Zoom), new Point2D(facing.X, facing.Y), null);
            history.nlly();
            history.nlmb();
            canvas.Invalidate();
        }

        private void OnCopySourceClick(object sender, EventArgs e)
        {
            CopySelectedSource();
        }

        private void OnPasteSettingsClick(object sender, EventArgs e)
        {
            PasteSettings();
        }

        /// <summary>Keeps the selected line array, with a session of it, for a later paste.</summary>
        private void CopySelectedSource()
        {
            LinearArraySource source = project.Parameters as LinearArraySource;
            if (source == null || clipFactory == null)
            {
                return;
            }
            ClearCopiedSoundSource();
            copiedSource = (IWorkspaceItem)source;
            copiedSession = clipFactory.Create(source);
        }

        /// <summary>Hands the copied source's settings on to the selected source.</summary>
        private void PasteSettings()
        {
            IWorkspaceItem target = project.Parameters as IWorkspaceItem;
            if (copiedSource == null || target == null || target == copiedSource || settingsTransfer == null)
            {
                return;
            }
            history.nlma();
            settingsTransfer.Transfer(copiedSource, target, copiedSession);
            history.nlly();
            history.nlmb();
            canvas.Invalidate();
        }

        private void OnMoveOriginClick(object sender, EventArgs e)
        {
            MoveOriginHandler?.Invoke(menuPoint.X, menuPoint.Y);
        }

        private void OnZoomToFitClick(object sender, EventArgs e)
        {
            ZoomToFitContent(true);
        }

        private void OnExportPictureClick(object sender, EventArgs e)
        {
            if (ImageHandler != null)
            {
                ImageHandler(GetImage());
            }
        }

        private void OnCopyPictureClick(object sender, EventArgs e)
        {
            Bitmap image = GetImage();
            MainWindow.DrawWatermark(image);
            Clipboard.SetImage(image);
        }

        private void OnOptionsClick(object sender, EventArgs e)
        {
            OptionsRequestedHandler?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region What the view follows

        private void OnCanvasResize(object sender, EventArgs e)
        {
            RefreshColorLegend();
        }

        private void OnProjectChanged(object sender, EventArgs e)
        {
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnProjectItemChanged(object sender, ModelChangedArgs args)
        {
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnProjectRefreshed()
        {
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnProjectLoaded(object sender, EventArgs e)
        {
            ClearCopiedSoundSource();
            SetLevelMap(null);
            ZoomToFitContent(false);
            canvas.Invalidate();
        }

        /// <summary>
        /// Another object was selected (a click, Select next/previous ...): the side views show it
        /// unless locked, the plugin handles followed are its, a selected source tells its
        /// system, a zone's or a line's background picture is brought up to date.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            ReleaseMouseHandles();
            ConnectMouseHandles();
            IShapeModel selected = project == null ? null : project.Parameters;
            if (shownObject != null)
            {
                shownObject.Add(selected);
            }
            IWorkspaceItem source = selected as IWorkspaceItem;
            if (source != null)
            {
                EditRequested?.Invoke(this, source.Info);
            }
            if (pictures != null && (selected is AudienceZoneBase || selected is LineSegment))
            {
                pictures.RefreshSelected(selected);
            }
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnLevelMapChanged(object sender, BitmapCache cache)
        {
            if (canvas.InvokeRequired)
            {
                canvas.BeginInvoke(new Action(() => SetLevelMap(cache)));
                return;
            }
            SetLevelMap(cache);
        }

        private void OnLevelsComputed(object sender, ILayoutInfo levels)
        {
            ResourceLoader.Dispatch(() => ScaleColorSpectrum(levels));
        }

        /// <summary>
        /// While the colour scale is automatic for the weighting in use (weighting 2: the S/N
        /// ratio, else the direct SPL), the top view's colour range follows the computed levels of
        /// the points whose cells show in the zones, as the map is cut to them (the statistics also
        /// count the grid points kept around the zones); a range narrower than 0.2 dB is widened by 0.1 dB each
        /// way, and levels without a finite bound leave the range empty (NaN). A relative map
        /// shows the levels down to the relative range below the highest one, its range, whether
        /// the scale is automatic or not; a manual scale gets its own range back once Relative is
        /// off.
        /// </summary>
        private void ScaleColorSpectrum(ILayoutInfo levels)
        {
            scaledLevels = levels;
            bool automatic = MainWindow.AppSettings.MappingSettingsWeighting == 2
                ? MainWindow.AppSettings.MappingColorSpectrumAutoSNRatio
                : MainWindow.AppSettings.MappingColorSpectrumAutoDirectSPL;
            if (!automatic && !MainWindow.AppSettings.MappingSettingsRelative && manualRange != null)
            {
                colorSpectrum.Move(manualRange.Minimum, manualRange.Maximum);
                colorSpectrum.Apply(this, true, false);
            }
            manualRange = automatic || !MainWindow.AppSettings.MappingSettingsRelative ? null : manualRange ?? colorSpectrum.Origin();
            if (!automatic && !MainWindow.AppSettings.MappingSettingsRelative || levels == null || levels.Start == null)
            {
                return;
            }
            float minimum = levels.Start.txtv;
            float maximum = levels.Start.txtw;
            List<double> inZones = ZoneLevels(levels as MappingLevelsState);
            if (inZones.Count > 0)
            {
                minimum = (float)inZones.Min();
                maximum = (float)inZones.Max();
            }
            if (float.IsInfinity(minimum) || float.IsInfinity(maximum))
            {
                minimum = float.NaN;
                maximum = float.NaN;
            }
            else if (MainWindow.AppSettings.MappingSettingsRelative)
            {
                minimum = maximum - (float)MainWindow.AppSettings.MappingSettingsRelativeRangeDb;
            }
            else if (minimum + 0.2f > maximum)
            {
                minimum -= 0.1f;
                maximum += 0.1f;
            }
            colorSpectrum.Move(minimum, maximum);
            colorSpectrum.Apply(this, true, false);
        }

        /// <summary>
        /// The levels of the points the statistics count (their mask) whose cell of the map (its
        /// finest grid's step wide, by the shown map's resolution, as the map paints it) reaches
        /// into a zone; none before a map is shown.
        /// </summary>
        private List<double> ZoneLevels(MappingLevelsState levels)
        {
            var inZones = new List<double>();
            if (levels == null || project == null || levelMap == null)
            {
                return inZones;
            }
            List<Region> zones = project.Nodes.Select(zone => new Region(zone.GetPath())).ToList();
            foreach (BeamMarker marker in levels.Layout.Markers)
            {
                int step = marker.Alignment.FindHighestSetBit().GetWeight();
                float cell = (float)(step * levelMap.Resolution);
                RectangleF around = new RectangleF((float)marker.Position.X - cell / 2, (float)marker.Position.Y - cell / 2, cell, cell);
                if (((int)marker.Alignment & (int)levels.Layout.Mask) > 0 && !double.IsNaN(marker.Level) && zones.Any(zone => zone.IsVisible(around)))
                {
                    inZones.Add(marker.Level);
                }
            }
            zones.ForEach(zone => zone.Dispose());
            return inZones;
        }

        private void SetLevelMap(BitmapCache cache)
        {
            // The grid's spacing is read once (HighestLevelIntervalModel): the levels come before
            // the first map, whose resolution the legend then takes.
            bool firstMap = cache != null && levelMap == null;
            if (levelMap != null && !ReferenceEquals(levelMap, cache))
            {
                levelMap.Dispose();
            }
            levelMap = cache;
            if (firstMap)
            {
                ScaleColorSpectrum(scaledLevels);
            }
            RefreshColorLegend();
        }

        private void OnSourcesChanged(IEnumerable<ISectionItem> items)
        {
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnVisualsChanged()
        {
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnHighlightChanged(object value)
        {
            ResourceLoader.Dispatch(canvas.Invalidate);
        }

        private void OnColorSpectrumChanged(object sender, SettingsChangedArgs args)
        {
            ResourceLoader.Dispatch(RefreshColorLegend);
        }

        private void OnThemeChanged()
        {
            ApplyThemeColors();
            canvas.Invalidate();
        }

        /// <summary>The theme's chart colours: the view's background and the canvas's coordinates.</summary>
        private void ApplyThemeColors()
        {
            BackColor = theme.GetColor("Charts_BackroundColor").Color;
            canvas.ForeColor = theme.GetColor("Charts_ForegroundColor").Color;
        }

        private void OnColorsChanged(List<long> ids)
        {
            canvas.Invalidate();
        }

        #endregion
    }
}
