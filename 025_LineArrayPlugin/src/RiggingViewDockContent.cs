/*
 * Shows the outline of the active project's parameter item in a 2D chart, or a hint label when
 * there is nothing to show. Setting ActiveModel subscribes to the project's Reloaded event, and
 * OnModelReloaded picks the content (a tool workspace, loudspeaker box or external sound source)
 * and listens to its Updated2 event. Selection, unit, content and model changes lead to
 * RenderView, which works under renderLock: it fits the axes to the outline bounds plus margins
 * and switches between chart and label. Painting draws the layout markers and then the content,
 * scaled to feet when units are not metric. Mouse moves over the drawing layer report coordinates
 * through labelWriter and move the content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ALSAZO.GUI;
using BRASATRA.Focus;
using BRASATRA.Focus.Model;

using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// Array rigging window.
    /// </summary>
    internal class RiggingViewDockContent : DockContent, IImageSource
    {
        /// <summary>
        /// The frame color.
        /// </summary>
        private readonly IColorSetting frameColor;

        /// <summary>
        /// The text color.
        /// </summary>
        private readonly IColorSetting textColor;

        /// <summary>
        /// The x axis title color.
        /// </summary>
        private readonly IColorSetting xAxisTitleColor;

        /// <summary>
        /// The y axis title color.
        /// </summary>
        private readonly IColorSetting yAxisTitleColor;

        /// <summary>
        /// The background color.
        /// </summary>
        private readonly IColorSetting backgroundColor;

        /// <summary>
        /// The def axises color.
        /// </summary>
        private readonly IColorSetting axesColor;

        /// <summary>
        /// The grid color.
        /// </summary>
        private readonly IColorSetting gridColor;

        /// <summary>
        /// The rendering lock object.
        /// </summary>
        private readonly object renderLock;
        /// <summary>
        /// Receives the bitmap from GetImage when the export menu item is clicked; while it is null
        /// the click does nothing.
        /// </summary>
        public BitmapHandler viewHost;
        /// <summary>
        /// Called from OnLayerMouseMove with true and the coordinate text; when it is null no text
        /// is written, but the content is still moved.
        /// </summary>
        public MessageHandler labelWriter;

        /// <summary>
        /// If the chart needs to be refitted.
        /// </summary>
        private bool needsRefit;

        /// <summary>
        /// Content to display, or null if nothing is displayed.
        /// </summary>
        private IWorkspaceItem content;

        /// <summary>
        /// Rigging view for the current project.
        /// </summary>
        private ProjectModel model;

        /// <summary>
        /// Required designer component.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ChartBase chart2D;
        private LayerForChart backgroundLayer;
        private LayerForChart drawingLayer;
        private System.Windows.Forms.Label labelViewNotAvailable;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem exportPictureMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyPictureMenuItem;
        private System.Windows.Forms.Button buttonExportMetafile;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;

        /// <summary>
        /// Initializes a new instance of the RiggingViewDockContent class.
        /// </summary>
        /// <param name="selection">Global selection manager.</param>
        public RiggingViewDockContent(IObjectCollection selection)
        {
            // Each colour setting is fetched once from the active theme, and five of them use the
            // same key. ApplyColors reads the settings' current Color values each time, so later
            // theme changes come in through OnThemeColorsChanged.
            this.frameColor = ThemeManager.ActiveTheme.GetColor(
               "Charts_ForegroundColor");
            this.textColor = ThemeManager.ActiveTheme.GetColor(
               "Charts_ForegroundColor");
            this.xAxisTitleColor = ThemeManager.ActiveTheme.GetColor(
               "Charts_ForegroundColor");
            this.yAxisTitleColor = ThemeManager.ActiveTheme.GetColor(
               "Charts_ForegroundColor");
            this.backgroundColor = ThemeManager.ActiveTheme.GetColor(
               "Charts_BackroundColor");
            this.axesColor = ThemeManager.ActiveTheme.GetColor(
               "Charts_ForegroundColor");
            this.gridColor = ThemeManager.ActiveTheme.GetColor(
               "Grid_Color");
            // Guards RenderView and RefitChart. RenderView calls RefitChart while it already holds
            // this lock, which works because Monitor locks are reentrant.
            this.renderLock = new object();
            // Starts as true, so the first paint dispatches a RefitChart.
            this.needsRefit = true;
            // A selection change calls RenderView directly, while the other change events go
            // through ResourceLoader.Dispatch.
            selection.ValueChanged += this.OnSelectionChanged;
            // Must come before the menu texts and ApplyColors, which use the controls created
            // here.
            this.InitializeComponent();
            this.copyPictureMenuItem.Text = Strings.CopyPictureToClipboard;
            this.exportPictureMenuItem.Text = Strings.ExportPicture;
            // DisplayUnits and the theme are static sources. Dispose removes both handlers, so
            // these events do not keep a disposed window referenced.
            DisplayUnits.UnitsChanged += this.OnUnitsChanged;
            this.ApplyColors();
            ThemeManager.ActiveTheme.ColorsChanged += this.OnThemeColorsChanged;
        }

        /// <summary>
        /// Gets or sets active project.
        /// </summary>
        public ProjectModel ActiveModel
        {
            get
            {
                return this.model;
            }
            set
            {
                // Assigning the model that is already set does nothing, so its handlers are not
                // added twice.
                if (this.model != value)
                {
                    if (this.model != null)
                    {
                        this.model.Reloaded -= this.OnModelReloaded;
                    }

                    // The old content is dropped here. New content is only chosen when the new
                    // model raises Reloaded, so until then RenderView finds content null and shows
                    // the hint label.
                    if (this.content != null)
                    {
                        this.content.Updated2 -= this.OnContentUpdated;
                        this.content = null;
                    }

                    this.model = value;
                    if (this.model != null)
                    {
                        this.model.Reloaded += this.OnModelReloaded;
                        // Renders at once, so the chart is hidden and the label shown while no
                        // content is picked.
                        ResourceLoader.Dispatch(this.RenderView);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is content to display.
        /// </summary>
        /// <returns>True if there is content to display.</returns>
        public bool HasImage()
        {
            // Depends on the picked content, not on whether the chart is visible.
            return this.content != null;
        }

        /// <summary>
        /// Gets an image of the chart.
        /// </summary>
        /// <returns>An image.</returns>
        public Bitmap GetImage()
        {
            // Captures the chart at its current on-screen size.
            return this.CaptureImage(
                this.chart2D.Width,
                this.chart2D.Height);
        }

        /// <summary>
        /// Gets an image of the chart.
        /// </summary>
        /// <param name="width">Target width.</param>
        /// <param name="height">Target height.</param>
        /// <returns>An image.</returns>
        public Bitmap CaptureImage(
            int width,
            int height)
        {
            return this.chart2D.RenderBitmap(width, height);
        }

        /// <summary>
        /// Renders the view and refreshes the window.
        /// </summary>
        public override void Refresh()
        {
            // Recomputes the axes and the chart or label visibility before the base class
            // repaints.
            this.RenderView();
            base.Refresh();
        }

        /// <summary>
        /// The key that the docking library uses to recognise this window when a panel layout is
        /// saved or restored.
        /// </summary>
        protected override string GetPersistString()
        {
            return "Rigging";
        }

        /// <summary>
        /// Listens to the selection changing.
        /// </summary>
        /// <param name="value">Selected object.</param>
        private void OnSelectionChanged(object value)
        {
            this.RenderView();
        }

        /// <summary>
        /// Listens to the display units changing.
        /// </summary>
        /// <param name="value">Event data.</param>
        private void OnUnitsChanged(bool value)
        {
            // Units affect the axes, because UpdateAxes converts the bounds with
            // DisplayUnits.ToAxis and puts UnitSymbol into the titles.
            ResourceLoader.Dispatch(this.RenderView);
        }

        /// <summary>
        /// Picks the content to display when the project is reloaded.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnModelReloaded(object sender, EventArgs e)
        {
            // Detaches from the previous content, so it no longer triggers redraws after it is
            // replaced.
            if (this.content != null)
            {
                this.content.Updated2 -= this.OnContentUpdated;
            }

            // Only these three parameter kinds are shown. GetOutlinePaths, DrawContent and
            // DrawLayoutMarkers test exactly these types.
            if (this.ActiveModel.Parameters is IToolWorkspace || this.ActiveModel.Parameters is LoudspeakerBox ||
                this.ActiveModel.Parameters is ExternalSoundSource)
            {
                this.content = this.ActiveModel.Parameters as IWorkspaceItem;
                this.content.Updated2 += this.OnContentUpdated;
            }
            else
            {
                // Any other parameter type leaves content null, and the view shows
                // labelViewNotAvailable.
                this.content = null;
            }

            ResourceLoader.Dispatch(this.RenderView);
        }

        /// <summary>
        /// Listens to changes of the content that need the chart to be redrawn.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnContentUpdated(object sender, ProjectChangeArgs e)
        {
            // Redraws when any of the listed flags is set, or during the mouse-move stage whatever
            // the flags. A change that carries only other flags outside a mouse move is ignored.
            if ((e.Flags & (ChangeFlags.Size | ChangeFlags.Rotation | ChangeFlags.Text | ChangeFlags.Data |
                ChangeFlags.Layout | ChangeFlags.Label | ChangeFlags.Group)) !=
                0 || e.Stage == ProjectChangedStage.MouseMove)
            {
                ResourceLoader.Dispatch(this.RenderView);
            }
        }

        /// <summary>
        /// Refits the chart and shows it.
        /// </summary>
        private void RefitChart()
        {
            // Dispatched from the first paint after a resize. Same steps as RenderView, but
            // without the nested refit call.
            lock (this.renderLock)
            {
                if (this.content != null)
                {
                    this.UpdateAxes();
                    if (!this.chart2D.Visible)
                    {
                        this.chart2D.Visible = true;
                    }

                    this.labelViewNotAvailable.Visible = false;
                    this.chart2D.Invalidate();
                }
                else
                {
                    // With no content the hint label takes the chart's place.
                    this.labelViewNotAvailable.Visible = true;
                    this.chart2D.Visible = false;
                }
            }
        }

        /// <summary>
        /// Renders the chart, or shows the hint if there is nothing to display.
        /// </summary>
        private void RenderView()
        {
            lock (this.renderLock)
            {
                if (this.content != null)
                {
                    this.UpdateAxes();
                    if (!this.chart2D.Visible)
                    {
                        this.chart2D.Visible = true;
                        // The first time the chart is made visible again, RefitChart runs
                        // UpdateAxes a second time under the same lock.
                        this.RefitChart();
                    }

                    this.labelViewNotAvailable.Visible = false;
                    this.chart2D.Invalidate();
                }
                else
                {
                    this.labelViewNotAvailable.Visible = true;
                    this.chart2D.Visible = false;
                }
            }
        }

        /// <summary>
        /// Sets the axis ranges and titles to fit the content.
        /// </summary>
        private void UpdateAxes()
        {
            // Needs content to be non-null; both callers check that before calling.
            IEnumerable<System.Drawing.Drawing2D.GraphicsPath>
               outlines = this.GetOutlinePaths();
            RectangleF bounds;
            using (System.Drawing.Drawing2D.GraphicsPath combined =
                   new System.Drawing.Drawing2D.GraphicsPath())
            {
                foreach (System.Drawing.Drawing2D.GraphicsPath outline in outlines)
                {
                    combined.AddPath(outline, false);
                }

                bounds = combined.GetBounds();
            }

            // Keeps each size at least 0.0001, so a zero-width outline (such as a single vertical
            // line) gives a nonzero axis range and no division by zero in the scale below.
            bounds.Width = Math.Max(bounds.Width, 0.0001f);
            bounds.Height = Math.Max(bounds.Height, 0.0001f);
            // Margins are only added when dimensions are shown; otherwise the axes fit the outline
            // exactly.
            if (MainWindow.AppSettings.RiggingShowDimensions)
            {
                // A content that is not ready gets the proportional default margins instead of the
                // pixel-based ones.
                if (!this.content.IsReady)
                {
                    bounds = this.AddDefaultMargins(bounds);
                }
                else
                {
                    int plotWidth = 0;
                    int plotHeight = 0;
                    // Uses the plot area once it has a size, and the chart's client size before
                    // that.
                    if (this.chart2D.PlotArea.Width > 0 && this.chart2D.PlotArea.Height > 0)
                    {
                        plotWidth = (
                          this.chart2D.PlotArea.Width);
                        plotHeight = (
                          this.chart2D.PlotArea.Height);
                    }
                    else
                    {
                        plotWidth = this.chart2D.ClientSize.Width;
                        plotHeight = this.chart2D.ClientSize.Height;
                    }

                    // Pixels per model unit: the pixels left after fixed margins (20 top plus 60
                    // bottom, and 25 left plus 15 right), divided by the extent; the smaller value
                    // lets both axes fit. Example: plot 480×400 and bounds 10×5 give (400−80)/5=64
                    // and (480−40)/10=44, so the scale is 44.
                    float scale = Math.Min(
                      (plotHeight - (20 + 60)) / bounds.Height,
                      (plotWidth - (25 + 15)) / bounds.Width);

                    // Turns the pixel margins into model units. With scale 44, 20/44 ≈ 0.45 goes
                    // on top and 60/44 ≈ 1.36 at the bottom.
                    float marginTop = 20 / scale;
                    float marginBottom = 60 / scale;
                    float marginLeft = 25 / scale;
                    float marginRight = 15 / scale;

                    // The scale is zero or negative when the plot is no larger than the fixed
                    // margins, for example a height of 70 pixels; then the default margins are
                    // used.
                    if (scale > 0)
                    {
                        ModelRenderer.AddMargins(
                          ref bounds,
                          marginTop,
                          marginRight,
                          marginBottom,
                          marginLeft);
                    }
                    else
                    {
                        bounds = this.AddDefaultMargins(bounds);
                    }
                }
            }

            // The four limits and both titles are set between BeginUpdate and EndUpdate.
            this.chart2D.BeginUpdate();
            this.chart2D.XAxis.Minimum = (float)DisplayUnits.ToAxis(bounds.Left);
            this.chart2D.XAxis.Maximum = (float)DisplayUnits.ToAxis(bounds.Right);
            // In RectangleF, Top is the smaller Y value, so it becomes the Y minimum.
            this.chart2D.YAxis.Minimum = (float)DisplayUnits.ToAxis(bounds.Top);
            this.chart2D.YAxis.Maximum = (float)DisplayUnits.ToAxis(bounds.Bottom);
            this.chart2D.XAxis.Title = "D [" + DisplayUnits.UnitSymbol + "]";
            this.chart2D.YAxis.Title = "Z [" + DisplayUnits.UnitSymbol + "]";
            this.chart2D.EndUpdate();
        }

        /// <summary>
        /// Adds the default margins to a rectangle.
        /// </summary>
        /// <param name="bounds">The rectangle.</param>
        /// <returns>The rectangle with margins.</returns>
        private RectangleF AddDefaultMargins(RectangleF bounds)
        {
            // Inflate grows each side by 10%, so a width of 10 becomes 12.
            bounds.Inflate(
                  0.1f * bounds.Width,
                  0.1f * bounds.Height);
            // Adds about 23 pixels at the bottom and left, converted to model units through the
            // inflated size. Example: height 6 over a 300-pixel plot gives 23·6/300 = 0.46. The
            // arguments are top, right, bottom, left, in the same order as the call in UpdateAxes.
            if (this.chart2D.PlotArea.Width > 0 && this.chart2D.PlotArea.Height > 0)
            {
                ModelRenderer.AddMargins(
                  ref bounds,
                  0,
                  0,
                  23 * bounds.Height / this.chart2D.PlotArea.Height,
                  23 * bounds.Width / this.chart2D.PlotArea.Width);
            }
            else
            {
                // Same margins, based on the client size while the plot area has no size yet.
                ModelRenderer.AddMargins(
                  ref bounds,
                  0,
                  0,
                  23 * bounds.Height /
                  this.chart2D.ClientSize.Height,
                  23 * bounds.Width / this.chart2D.ClientSize.Width);
            }
            return bounds;
        }

        /// <summary>
        /// Gets the outline paths of the content.
        /// </summary>
        /// <returns>The outline paths of the content.</returns>
        private IEnumerable<System.Drawing.Drawing2D.GraphicsPath> GetOutlinePaths()
        {
            // Picks the outline source by type. The last branch expects an ExternalSoundSource,
            // the only remaining type that OnModelReloaded accepts.
            IToolWorkspace workspace = this.content as IToolWorkspace;
            if (workspace != null)
            {
                return workspace.GetOutlines(workspace.Settings.ScaleX, workspace.Settings.ScaleY, false);
            }

            LoudspeakerBox box = this.content as LoudspeakerBox;
            if (box != null)
            {
                return box.GetOutlines(box.Settings.ScaleX, box.Settings.ScaleY, false);
            }

            ExternalSoundSource source = this.content as ExternalSoundSource;
            return source.GetOutlines(source.Settings.ScaleX, source.Settings.ScaleY, false);
        }

        /// <summary>
        /// Rendering for chart.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnChartPaint(object sender, PaintArgs e)
        {
            // The first paint after a resize dispatches one refit and clears the flag, so further
            // paints do not queue more refits.
            if (this.needsRefit)
            {
                ResourceLoader.Dispatch(this.RefitChart);
                this.needsRefit = false;
            }

            if (this.content == null)
            {
                return;
            }

            // 3.28084 is feet per metre. The model is drawn in metres while the axes are in feet,
            // so the drawing is scaled up to match.
            if (!DisplayUnits.IsMetric)
            {
                e.Graphics.ScaleTransform(
                   3.28084f,
                   3.28084f);
            }

            // Layout markers are drawn first, so the content outline is painted over them.
            this.DrawLayoutMarkers(e.Graphics);
            this.DrawContent(e);
        }

        /// <summary>
        /// Draws the diagram.
        /// </summary>
        /// <param name="e">The paint data holding the graphics object to draw on.</param>
        private void DrawContent(PaintArgs e)
        {
            // Outlines are always drawn. Dimensions follow the same setting that decides the extra
            // margins in UpdateAxes.
            ModelRenderer.RenderFlags flags = ModelRenderer.RenderFlags.Outlines;
            if (MainWindow.AppSettings.RiggingShowDimensions)
            {
                flags |= ModelRenderer.RenderFlags.Dimensions;
            }

            if (this.content is LoudspeakerBox || this.content is IToolWorkspace ||
                this.content is ExternalSoundSource)
            {
                ModelRenderer.Render(this.content, e.Graphics, flags);
            }
        }

        /// <summary>
        /// Draws the layout of the content.
        /// </summary>
        /// <param name="graphics">The graphics object to draw on.</param>
        private void DrawLayoutMarkers(Graphics graphics)
        {
            // Each branch casts content to its own type so that the matching GetPlacement overload
            // of the model's layout is chosen.
            if (this.content is IToolWorkspace)
            {
                ModelRenderer.RenderLayout(
                   this.model.Layout.GetPlacement(this.content as IToolWorkspace),
                   this.content as IWorkspaceItem,
                   graphics);
            }
            else if (this.content is LoudspeakerBox)
            {
                ModelRenderer.RenderLayout(
                   this.model.Layout.GetPlacement(this.content as LoudspeakerBox),
                   this.content as IWorkspaceItem,
                   graphics);
            }
            else
            {
                ModelRenderer.RenderLayout(
                   this.model.Layout.GetPlacement(this.content as ExternalSoundSource),
                   this.content as IWorkspaceItem,
                   graphics);
            }
        }

        /// <summary>
        /// Exports.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnExportPictureClick(object sender, EventArgs e)
        {
            if (this.viewHost != null)
            {
                this.viewHost(this.GetImage());
            }
        }

        /// <summary>
        /// Shows the cursor coordinates and moves the content.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnLayerMouseMove(object sender, ChartMouseArgs e)
        {
            if (this.labelWriter != null && this.content != null)
            {
                // The chart X value is projected along the content's Mode.Direction and offset by
                // its Width and Height to give plan coordinates. The chart Y value is used as Z.
                double x =
                  this.content.Width + e.Location.X * this.content.Mode.Direction.X;
                double y =
                  this.content.Height + e.Location.X * this.content.Mode.Direction.Y;
                double z = e.Location.Y;
                // Each value is shown with two decimals and followed by the unit symbol.
                this.labelWriter(
                   true,
                   string.Format(
                      "X={0}{3} Y={1}{3} Z={2}{3}",
                      DisplayUnits.ToDisplay(ConversionMath.ToWorldX(x))
                      .ToString("0.00"),
                      DisplayUnits.ToDisplay(ConversionMath.ToWorldY(y))
                      .ToString("0.00"),
                      DisplayUnits.ToDisplay(z).ToString("0.00"),
                      DisplayUnits.UnitSymbol));
            }

            // Converts the pointer position from display units to model units and moves the
            // content on every mouse move over the drawing layer.
            if (this.content != null)
            {
                double modelX = DisplayUnits.ToModel(e.Location.X);
                double modelY = DisplayUnits.ToModel(e.Location.Y);
                this.content.Move(new PointF((float)modelX, (float)modelY));
            }
        }

        /// <summary>
        /// Copies to clipboard.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnCopyPictureClick(object sender, EventArgs e)
        {
            // The watermark is drawn only on the clipboard copy; the export path passes the plain
            // image to viewHost.
            Bitmap image = this.GetImage();
            MainWindow.DrawWatermark(image);
            Clipboard.SetImage(image);
        }

        /// <summary>
        /// Outputs file.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnExportMetafileClick(object sender, EventArgs e)
        {
            this.saveFileDialog.Filter = "Metafiles (*.emf)|*.emf|All Files|*.*";
            if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                using (Graphics screenGraphics = this.chart2D.CreateGraphics())
                {
                    // The chart's screen device context gives the metafile its reference
                    // resolution. EmfPlusDual writes both EMF and EMF+ records.
                    IntPtr referenceHdc = screenGraphics.GetHdc();

                    using (Metafile metafile = new Metafile(
                      this.saveFileDialog.FileName,
                      referenceHdc,
                      EmfType.EmfPlusDual))
                    using (Graphics metafileGraphics = Graphics.FromImage(metafile))
                    {
                        // Draws the chart into the metafile at its client size. The metafile
                        // graphics is disposed before the metafile itself.
                        this.chart2D.DrawTo(
                          metafileGraphics,
                          this.chart2D.ClientRectangle.Width,
                          this.chart2D.ClientRectangle.Height);
                    }

                    // Mono's Graphics.Dispose does not give back a device context it handed out.
                    screenGraphics.ReleaseHdc(referenceHdc);
                }
            }
        }

        /// <summary>
        /// Marks the chart to be refitted.
        /// </summary>
        /// <param name="sender">Trigger of the sender.</param>
        /// <param name="e">Event data.</param>
        private void OnViewResized(object sender, EventArgs e)
        {
            // Only sets the flag; the refit itself happens on the next chart paint.
            this.needsRefit = true;
        }

        /// <summary>
        /// Listens to change colors.
        /// </summary>
        // The theme reports the ids of the colours that changed; the view takes all its colours anew.
        private void OnThemeColorsChanged(List<long> changedIds) => OnThemeColorsChanged();

        private void OnThemeColorsChanged()
        {
            this.ApplyColors();
        }

        /// <summary>
        /// Applies the theme colors.
        /// </summary>
        private void ApplyColors()
        {
            // Reads each setting's current colour, so a theme change gives the new values.
            this.chart2D.GridColor = this.gridColor.Color;
            this.chart2D.ForeColor = this.axesColor.Color;

            this.chart2D.ChartBackColor = this.backgroundColor.Color;
            this.chart2D.FrameColor = this.frameColor.Color;
            this.chart2D.TextColor = this.textColor.Color;
            this.chart2D.XAxis.TitleColor = this.xAxisTitleColor.Color;
            this.chart2D.YAxis.TitleColor = this.yAxisTitleColor.Color;

            // Forces a repaint so the new colours appear.
            this.Invalidate();
        }

        /// <summary>
        /// Releases the unmanaged resources used by this window and 
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The static subscriptions are removed whatever the value of disposing.
            DisplayUnits.UnitsChanged -= this.OnUnitsChanged;
            ThemeManager.ActiveTheme.ColorsChanged -= this.OnThemeColorsChanged;
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer support method.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources =
               new ComponentResourceManager(typeof(RiggingViewDockContent));
            this.chart2D = new ChartBase();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.exportPictureMenuItem = new ToolStripMenuItem();
            this.copyPictureMenuItem = new ToolStripMenuItem();

            this.backgroundLayer = new LayerForChart(this.components);
            this.drawingLayer = new LayerForChart(this.components);
            this.labelViewNotAvailable = new Label();
            this.buttonExportMetafile = new Button();
            this.saveFileDialog = new SaveFileDialog();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();

            // chart2D1
            this.chart2D.FrameColor = Color.Black;
            this.chart2D.TextColor = Color.Black;
            this.chart2D.ChartBackColor = Color.White;
            this.chart2D.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.chart2D,
              "chart2D1");
            this.chart2D.ActiveLayer = this.backgroundLayer;
            this.chart2D.Layers.Add(this.backgroundLayer);
            this.chart2D.Layers.Add(this.drawingLayer);
            this.chart2D.Name = "chart2D1";
            this.chart2D.IsInteractive = true;
            this.chart2D.Painting += this.OnChartPaint;

            // contextMenuStrip1
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.exportPictureMenuItem,
            this.copyPictureMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            resources.ApplyResources(
              this.contextMenuStrip,
              "contextMenuStrip1");

            // exportPictureToolStripMenuItem
            this.exportPictureMenuItem.Name = "exportPictureToolStripMenuItem";
            resources.ApplyResources(
              this.exportPictureMenuItem,
              "exportPictureToolStripMenuItem");
            this.exportPictureMenuItem.Click += this.OnExportPictureClick;

            // copyPictureToClipboardToolStripMenuItem
            this.copyPictureMenuItem.Name = "copyPictureToClipboardToolStripMenuItem";
            resources.ApplyResources(
              this.copyPictureMenuItem,
              "copyPictureToClipboardToolStripMenuItem");
            this.copyPictureMenuItem.Click += this.OnCopyPictureClick;

            // backgroundLayer
            this.backgroundLayer.LayerType = LayerType.BackgroundLight;

            // drawingLayer
            this.drawingLayer.LayerType =
              LayerType.BackgroundLight;
            this.drawingLayer.MouseMoved += this.OnLayerMouseMove;

            // labelViewNotAvailable
            this.labelViewNotAvailable.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(
              this.labelViewNotAvailable,
              "labelViewNotAvailable");
            this.labelViewNotAvailable.Name = "labelViewNotAvailable";

            // buttonExportMetafile
            resources.ApplyResources(
              this.buttonExportMetafile,
              "buttonExportMetafile");
            this.buttonExportMetafile.Name = "buttonExportMetafile";
            this.buttonExportMetafile.UseVisualStyleBackColor = true;
            this.buttonExportMetafile.Click += this.OnExportMetafileClick;

            // DockContentRigging
            this.AutoHidePortion = 224;
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(
                this,
              "$this");
            this.Controls.Add(
                this.labelViewNotAvailable);
            this.Controls.Add(
                this.buttonExportMetafile);
            this.Controls.Add(
                this.chart2D);
            this.HideOnClose = true;
            this.Name = "DockContentRigging";
            this.Resize += new EventHandler(this.OnViewResized);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
