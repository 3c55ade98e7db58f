/*
 * Renders a two-dimensional chart with an X axis, a left Y axis and an optional right Y axis,
 * either onto the control or into any Graphics or Bitmap. Painting always runs layout first:
 * CalculateLayout measures tick labels, captions and the title, carves out the plot rectangle and
 * builds one CoordinateMap per Y axis that turns data values into pixels. DrawChart then draws the
 * frame, ticks, labels, captions and grid, and calls each layer's LayerPaint in list order with
 * the matching map as the Graphics transform. On screen, the laid-out axes, plot rectangle and
 * maps are kept in fields so that mouse events can turn pixel positions back into data
 * coordinates. Paint, layout and most setters serialize on one lock object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Drawing.Design;
using ALSAZO.GUI;

/// <summary>
/// ParentControlDesigner lets the Windows Forms designer treat the chart as a container, so child
/// controls can be dropped onto it at design time.
/// </summary>
[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
public class ChartControl : UserControl
{
    #region Variablen
    /// <summary>
    /// Axes as configured by the user; layout never draws these directly but works on what their
    /// Clone method returns.
    /// </summary>
    Axis xAxis, leftYAxis, rightYAxis;
    /// <summary>
    /// Axes as laid out by the last on-screen UpdateLayout; OnPaint draws with these, so they stay
    /// unchanged while updates are suspended.
    /// </summary>
    Axis shownXAxis, shownLeftYAxis, shownRightYAxis;
    /// <summary>
    /// Pixel rectangle of the plot from the last on-screen layout, in content coordinates (before
    /// the AutoScrollPosition offset is applied).
    /// </summary>
    Rectangle plotArea;
    /// <summary>
    /// Lower bound for the plot rectangle: it never gets narrower than 40 or lower than 20 pixels,
    /// however small the control is.
    /// </summary>
    Size minPlotSize = new Size(40, 20);
    bool equalScale;
    bool showRightYAxis;
    /// <summary>
    /// Nesting depth of SuspendUpdate calls; layout is recalculated only while this is zero.
    /// </summary>
    int updateSuspendCount;
    Padding chartMargin;
    /// <summary>
    /// Cached height of the tick font measured on a sample string; CalculateLayout reserves this
    /// much room for the X tick labels. Refreshed whenever the tick font or the control font
    /// changes.
    /// </summary>
    int tickFontHeight;
    List<LayerForChart> layers;
    /// <summary>
    /// Layer before whose LayerPaint call the grid lines are drawn; null means no grid is drawn.
    /// </summary>
    LayerForChart gridLayer;
    /// <summary>
    /// Shared lock for painting, layout, axis and margin setters and the layer list; Monitor locks
    /// are re-entrant, so PaintChart can call DrawChart while already holding it.
    /// </summary>
    readonly object syncRoot = new object();
    string title = "";
    int titleGap;
    bool autoShrinkTitle;
    Color titleColor = Color.Empty;
    Font axisCaptionFont, titleFont;
    Color gridColor = Color.Empty;
    SmoothingMode smoothingMode = SmoothingMode.AntiAlias;
    SolidBrush axisTextBrush = new SolidBrush(Color.Black);
    Pen axisPen = Pens.Black;
    /// <summary>
    /// Data-to-pixel maps from the last on-screen layout; null until the first layout, which also
    /// keeps RaiseMouseEvent silent until then.
    /// </summary>
    CoordinateMap leftAxisMap;
    CoordinateMap rightAxisMap;
    Font tickFont;
    Color plotBackColor = Color.Empty;
    private IContainer components;
    #endregion
    #region Event
    /// <summary>
    /// Raised for clicks, double clicks, moves, presses, releases and wheel turns, before the base
    /// class raises its own mouse event.
    /// </summary>
    [Description("Occures on any mouseaction on the chart. Arguments contains information about respective ChartArea, real coordinates and type of event."), Category("Chart2D")]
    public event StateChangeHandler MouseEvent;
    /// <summary>
    /// Raised at the start of each on-screen paint; setting Handled skips layout and drawing,
    /// leaving only what base.OnPaint drew.
    /// </summary>
    [Category("Chart2D"), Description("Wird ausgelöst, bevor das Diagramm gezeichnet wird. Der Zeichenvorgang kann abgebrochen werden.")]
    public event SelectionHandler BeforeDraw;
    /// <summary>
    /// Raised by PaintChart after the target has been filled white; setting Handled leaves the
    /// output white.
    /// </summary>
    [Description("Wird ausgelöst, bevor das Diagramm als Bitmap ausgegeben wird. Der Zeichenvorgang kann abgebrochen werden."), Category("Chart2D")]
    public event SelectionHandler BeforeBitmapOutput;
    /// <summary>
    /// Fires MouseEvent only after a layout has produced leftAxisMap, so handlers can always rely
    /// on the maps in the arguments.
    /// </summary>
    void RaiseMouseEvent(Stage stage, MouseEventArgs e)
    {
        if (MouseEvent != null && leftAxisMap != null)
            MouseEvent(this, CreateMouseEventArgs(stage, e));
    }
    /// <summary>
    /// Undoes the scroll offset so the point matches the content coordinates that plotArea and the
    /// maps use, e.g. a click at (50, 40) while scrolled to AutoScrollPosition (0, -100) becomes
    /// (50, 140). Data coordinates are filled in only inside the plot area; elsewhere they stay
    /// PointF.Empty.
    /// </summary>
    ChartMouseEventArgs CreateMouseEventArgs(Stage stage, MouseEventArgs e)
    {
        Point p = new Point(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
        Direction region = HitTest(p.X, p.Y);
        PointF leftPoint = PointF.Empty;
        PointF rightPoint = PointF.Empty;
        if (region == Direction.Down)
        {
            leftPoint = leftAxisMap.ToReal(p);
            if (ShowRightYAxis)
                rightPoint = rightAxisMap.ToReal(p);
        }
        return new ChartMouseEventArgs(stage, e, region, p, leftPoint, rightPoint, leftAxisMap, rightAxisMap);
    }
    /// <summary>
    /// Classifies a content point by region, checked in this order: plot area, strip below it,
    /// strip to its left, strip to its right (only with the right axis shown), strip above it (only
    /// with a title), otherwise the remaining margin. The side strips stop at ChartMargin, so
    /// points inside the margin fall through to Direction.North.
    /// </summary>
    Direction HitTest(int x, int y)
    {
        if (plotArea.Contains(x, y))
            return Direction.Down;
        Rectangle r = new Rectangle(plotArea.Left, plotArea.Bottom, plotArea.Width, ClientSize.Height - plotArea.Bottom - ChartMargin.Bottom);
        if (r.Contains(x, y))
            return Direction.East;
        r = new Rectangle(ChartMargin.Left, plotArea.Top, plotArea.Left - ChartMargin.Left, plotArea.Height);
        if (r.Contains(x, y))
            return Direction.South;
        if (ShowRightYAxis)
        {
            r = new Rectangle(plotArea.Right, plotArea.Top, ClientSize.Width - plotArea.Right - ChartMargin.Right, plotArea.Height);
            if (r.Contains(x, y))
                return Direction.West;
        }
        if (Title != "")
        {
            r = new Rectangle(plotArea.Left, ChartMargin.Top, plotArea.Width, plotArea.Top - ChartMargin.Top);
            if (r.Contains(x, y))
                return Direction.Up;
        }
        return Direction.North;
    }
    #endregion
    #region Constructor
    /// <summary>
    /// Creates three default axes and turns on double-buffered, fully user-drawn painting so the
    /// chart does not flicker on repaint.
    /// </summary>
    public ChartControl()
    {
        xAxis = new Axis();
        leftYAxis = new Axis();
        rightYAxis = new Axis();
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        UpdateStyles();
        // Default grid color: black at alpha 30 out of 255, a faint line; ResetGridColor and
        // ShouldSerializeGridColor use the same value.
        gridColor = Color.FromArgb(30, 0, 0, 0);
        equalScale = false;
        updateSuspendCount = 0;
        chartMargin = new Padding(5, 10, 5, 5);
        layers = new List<LayerForChart>();
        InitializeComponent();
        // Measured after InitializeComponent so that TickFont, which falls back to the control
        // font, is already set up.
        tickFontHeight = Static.MeasureHeight("Xg", TickFont);
    }
    #endregion
    #region ChartControl
    #region CreateBitmap
    /// <summary>
    /// Renders the chart at an arbitrary size into a new bitmap that the caller owns; the on-screen
    /// layout fields are not touched.
    /// </summary>
    public Bitmap CreateBitmap(int width, int height)
    {
        lock (syncRoot)
        {
            Bitmap rmcvalue;
            Graphics g;
            rmcvalue = new Bitmap(width, height);
            g = Graphics.FromImage(rmcvalue);
            PaintChart(g, width, height);
            return rmcvalue;
        }
    }
    #endregion
    #region PaintChart
    /// <summary>
    /// Lays out and draws the chart for the given size on any Graphics, using locally computed
    /// axes, rectangle and maps, so exporting or printing leaves the on-screen layout and the mouse
    /// mapping as they are.
    /// </summary>
    public void PaintChart(Graphics g, int width, int height)
    {
        lock (syncRoot)
        {
            // Fills one pixel beyond width and height so no unpainted edge remains at the right
            // and bottom.
            g.FillRectangle(Brushes.White, 0, 0, width + 1, height + 1);
            if (BeforeBitmapOutput != null)
            {
                FlagEventArgs args = new FlagEventArgs();
                BeforeBitmapOutput(this, args);
                if (args.Handled)
                    return;
            }
            Rectangle area;
            Axis layoutXAxis, layoutLeftAxis, layoutRightAxis;
            CoordinateMap leftMap, rightMap;
            CalculateLayout(width, height, out area, out layoutXAxis, out layoutLeftAxis, out layoutRightAxis, out leftMap, out rightMap);
            DrawChart(g, area, layoutXAxis, layoutLeftAxis, layoutRightAxis, leftMap, rightMap);
        }
    }
    #endregion
    #region CreateClientBitmap
    /// <summary>
    /// Snapshot of the chart at the current client size, drawn through PaintChart rather than
    /// copied from the screen.
    /// </summary>
    public Bitmap CreateClientBitmap()
    {
        lock (syncRoot)
        {
            Bitmap rmcvalue;
            Graphics g;
            Size size = ClientSize;
            rmcvalue = new Bitmap(size.Width, ClientSize.Height);
            g = Graphics.FromImage(rmcvalue);
            g.FillRectangle(Brushes.White, -1, -1, rmcvalue.Width + 2, rmcvalue.Height + 2);
            PaintChart(g, rmcvalue.Width, rmcvalue.Height);
            return rmcvalue;
        }
    }
    #endregion
    #region XAxis
    /// <summary>
    /// Replacing the axis object repaints; changing properties on the existing axis object does not
    /// go through this setter.
    /// </summary>
    [TypeConverter(typeof(LinearAxisConverter))]
    [RefreshProperties(RefreshProperties.Repaint)]
    [Category("Chart2D"), Description("Test for X-Axis-Definition")]
    public Axis XAxis
    {
        get { return xAxis; }
        set
        {
            lock (syncRoot)
            {
                if (xAxis != value)
                {
                    xAxis = value;
                    Invalidate();
                }
            }
        }
    }
    #endregion
    #region TitleGap
    [Category("Chart2D"), Description("Gap between chart and title in pixel"), DefaultValue(0)]
    public int TitleGap
    {
        get { return titleGap; }
        set
        {
            if (titleGap != value)
            {
                titleGap = value;
                Invalidate();
            }
        }
    }
    #endregion
    #region LeftYAxis
    [NotifyParentProperty(true)]
    [TypeConverter(typeof(LinearAxisConverter))]
    [Category("Chart2D"), Description("Left Y-Axis-Definition")]
    public Axis LeftYAxis
    {
        get { return leftYAxis; }
        set
        {
            lock (syncRoot)
            {
                if (leftYAxis != value)
                {
                    leftYAxis = value;
                    Invalidate();
                }
            }
        }
    }
    #endregion
    #region RightYAxis
    [Category("Chart2D"), Description("Right Y-Axis-Definition")]
    [TypeConverter(typeof(LinearAxisConverter))]
    public Axis RightYAxis
    {
        get { return rightYAxis; }
        set
        {
            lock (syncRoot)
            {
                if (rightYAxis != value)
                {
                    rightYAxis = value;
                    Invalidate();
                }
            }
        }
    }
    #endregion
    #region TickFont
    /// <summary>
    /// Falls back to the control Font when no tick font has been set.
    /// </summary>
    [Description("Font for Tick-Labels (X and Y)"), Category("Chart2D")]
    public Font TickFont
    {
        get
        {
            if (tickFont == null)
                return Font;
            return tickFont;
        }
        set
        {
            // The first assignment always counts as a change while the field is null, so the
            // cached tick height is measured for the new font.
            if (tickFont == null || !tickFont.Equals(value))
            {
                tickFont = value;
                tickFontHeight = Static.MeasureHeight("Xg", TickFont);
                Invalidate();
            }
        }
    }
    #endregion
    #region AxisCaptionFont
    [Description("Font for Caption of the axes"), Category("Chart2D")]
    public Font AxisCaptionFont
    {
        get
        {
            if (axisCaptionFont == null)
                return Font;
            return axisCaptionFont;
        }
        // Setting null makes the getter fall back to the control Font again, which is what
        // ResetAxisCaptionFont uses.
        set
        {
            if (axisCaptionFont == null || !axisCaptionFont.Equals(value))
            {
                axisCaptionFont = value;
                // Repaints only when at least one axis shows a caption.
                if (xAxis.Caption != "" || LeftYAxis.Caption != "" || RightYAxis.Caption != "")
                    Invalidate();
            }
        }
    }
    #endregion
    #region TitleFont
    [Description("Font for the title of the chart"), Category("Chart2D")]
    public Font TitleFont
    {
        get
        {
            if (titleFont == null)
                return Font;
            return titleFont;
        }
        set
        {
            if (titleFont == null || !titleFont.Equals(value))
            {
                titleFont = value;
                // Repaints only when a title is set.
                if (Title != "")
                    Invalidate();
            }
        }
    }
    #endregion
    #region PlotBackColor
    [Category("Chart2D"), Description("BackColor for Plot-Area"), DefaultValue(null), Editor(typeof(System.Drawing.Design.ColorEditor), typeof(UITypeEditor))]
    public Color PlotBackColor
    {
        // An empty color means the plot area takes the control BackColor.
        get
        {
            if (plotBackColor.IsEmpty)
                return BackColor;
            return plotBackColor;
        }
        set
        {
            plotBackColor = value;
            Invalidate();
        }
    }
    #endregion
    #region GridColor
    [Category("Chart2D"), Description("Color for Grid-Lines"), Editor(typeof(ColorValueEditor), typeof(UITypeEditor))]
    public Color GridColor
    {
        // An empty color means grid lines follow ForeColor through this getter.
        get
        {
            if (gridColor.IsEmpty)
                return ForeColor;
            return gridColor;
        }
        set
        {
            gridColor = value;
            Invalidate();
        }
    }
    #endregion
    #region AxisColor
    [Editor(typeof(ColorValueEditor), typeof(UITypeEditor))]
    [Description("Color for axis and ticks"), Category("Chart2D")]
    public Color AxisColor
    {
        // Replaces the pen used for the frame and tick marks; no repaint is requested here.
        set { axisPen = new Pen(value); }
        get { return axisPen.Color; }
    }
    #endregion
    #region AxisTextColor
    [Editor(typeof(ColorValueEditor), typeof(UITypeEditor))]
    [Category("Chart2D"), Description("Color for axis text")]
    public Color AxisTextColor
    {
        get { return axisTextBrush.Color; }
        // Replaces the brush for tick labels; no repaint is requested here.
        set { axisTextBrush = new SolidBrush(value); }
    }
    #endregion
    #region ChartSmoothingMode
    [DefaultValue(System.Drawing.Drawing2D.SmoothingMode.AntiAlias)]
    [Category("Chart2D"), Description("Default SmootingMode for Grid- and LayerPaint")]
    public System.Drawing.Drawing2D.SmoothingMode ChartSmoothingMode
    {
        get
        {
            // SmoothingMode.Invalid cannot be used for drawing, so the getter stores AntiAlias
            // through the setter, which also repaints.
            if (smoothingMode == System.Drawing.Drawing2D.SmoothingMode.Invalid)
                ChartSmoothingMode = SmoothingMode.AntiAlias;
            return smoothingMode;
        }
        set
        {
            if (smoothingMode != value)
            {
                smoothingMode = value;
                Invalidate();
            }
        }
    }
    #endregion
    #region ShowRightYAxis
    [Description("Bestimmt, ob die rechte Y-Achse angezeigt werden soll."), DefaultValue(false), Category("Chart2D")]
    public bool ShowRightYAxis
    {
        get { return showRightYAxis; }
        set
        {
            if (showRightYAxis != value)
            {
                showRightYAxis = value;
                Invalidate();
            }
        }
    }
    #endregion
    #region ChartMargin
    /// <summary>
    /// Space kept free on each side of the whole chart; tick labels that overhang the plot ends are
    /// drawn into it.
    /// </summary>
    [Description("Margin around the MainChart. Should have sufficient space for overlapping Tick-Labels."), Category("Chart2D")]
    public Padding ChartMargin
    {
        get { return chartMargin; }
        set
        {
            lock (syncRoot)
            {
                if (!chartMargin.Equals(value))
                {
                    chartMargin = value;
                    Invalidate();
                }
            }
        }
    }
    #endregion
    #region Title
    [Category("Chart2D"), Description("Title for Plot"), DefaultValue("")]
    public string Title
    {
        get { return title; }
        set
        {
            if (title != value)
            {
                title = value;
                Invalidate();
            }
        }
    }
    #endregion
    #region AutoShrinkTitle
    [Description("Automatically allow an decrease of the title font, so that the title fits the width of chart area."), Category("Chart2D"), DefaultValue(false)]
    public bool AutoShrinkTitle
    {
        get { return autoShrinkTitle; }
        set
        {
            if (autoShrinkTitle != value)
            {
                autoShrinkTitle = value;
                Invalidate();
            }
        }
    }
    #endregion
    #region TitleColor
    [Category("Chart2D"), Description("Font-Color for Chart-Title"), Editor(typeof(System.Drawing.Design.ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public Color TitleColor
    {
        get
        {
            if (titleColor.IsEmpty)
                return ForeColor;
            return titleColor;
        }
        set
        {
            titleColor = value;
            Invalidate();
        }
    }
    #endregion
    #region PlotArea
    [Browsable(false)]
    public Rectangle PlotArea
    {
        get { return plotArea; }
    }
    #endregion
    #region SuspendUpdate
    /// <summary>
    /// Calls nest: each SuspendUpdate needs one ResumeUpdate. While suspended, paints still happen
    /// but reuse the last layout.
    /// </summary>
    public void SuspendUpdate()
    {
        updateSuspendCount++;
    }
    #endregion
    #region ResumeUpdate
    public void ResumeUpdate()
    {
        // Clamped at zero, so an extra ResumeUpdate cannot leave the counter negative and block
        // later suspends; only the outermost resume triggers a repaint.
        updateSuspendCount = Math.Max(0, updateSuspendCount - 1);
        if (updateSuspendCount == 0)
            Invalidate();
    }
    #endregion
    #region EqualScale
    /// <summary>
    /// Applies only while the right Y axis is hidden; CalculateLayout then widens one axis range so
    /// one data unit covers the same number of pixels on X and Y.
    /// </summary>
    [Description("Only for One-Plot-Chart. If true, X- and Y-Scalefactors are the same."), Category("Chart2D"), DefaultValue(false)]
    public bool EqualScale
    {
        get { return equalScale; }
        set
        {
            if (equalScale != value)
            {
                equalScale = value;
                Invalidate();
            }
        }
    }
    #endregion
    #region OnVisibleChanged
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        Invalidate();
    }
    #endregion
    #region CalculateLayout
    /// <summary>
    /// Space is reserved from the outside in: below the plot for X tick labels and caption, above
    /// for title and TitleGap, left for the widest left tick label plus caption, and right for the
    /// right axis when shown. For example, a 385 x 243 chart with margins (5, 10, 5, 5), 30 pixels
    /// below, a 13-pixel title and 40 pixels left gives area (45, 23, 334, 184), since 385-5-5-40-1
    /// = 334 and 243-10-5-30-13-1 = 184.
    /// </summary>
    private void CalculateLayout(int width, int height, out Rectangle area, out Axis layoutXAxis, out Axis layoutLeftAxis, out Axis layoutRightAxis, out CoordinateMap leftMap, out CoordinateMap rightMap)
    {
        // Ranges and tick layouts are changed on the Clone results, not on XAxis, LeftYAxis or
        // RightYAxis.
        layoutXAxis = XAxis.Clone();
        layoutLeftAxis = LeftYAxis.Clone();
        layoutRightAxis = RightYAxis.Clone();
        // A default map is returned for the right axis when it is hidden, so the out value is
        // never null.
        rightMap = new CoordinateMap();
        int v = Static.MeasureHeight(layoutXAxis.Caption, AxisCaptionFont);
        int w = Static.MeasureHeight(Title, TitleFont) + TitleGap;
        // Vertical room under the plot: tick label offset, one tick font line and the X caption
        // height.
        int x = layoutXAxis.TickLabelOffset + tickFontHeight + v;
        // The left tick layout must exist before the left column width can be measured, and it
        // depends only on the plot height, which is already known.
        layoutLeftAxis.CreateTickLayout(false, Math.Max(minPlotSize.Height, height - x - w - chartMargin.Top - chartMargin.Bottom), TickFont);
        int y = Static.MeasureHeight(layoutLeftAxis.Caption, AxisCaptionFont);
        // The rotated left caption takes its text height as horizontal space; the extra pixel
        // covers the frame line.
        int z = 1 + layoutLeftAxis.TickLayout.GetMaxLabelWidth() + layoutLeftAxis.TickLabelOffset + y;
        int aa = 0;
        if (ShowRightYAxis)
        {
            int ab = Static.MeasureHeight(RightYAxis.Caption, AxisCaptionFont);
            layoutRightAxis.CreateTickLayout(false, Math.Max(minPlotSize.Height, height - x - w - chartMargin.Top - chartMargin.Bottom), TickFont);
            aa = layoutRightAxis.TickLayout.GetMaxLabelWidth() + layoutRightAxis.TickLabelOffset + ab;
        }
        area = new Rectangle(
            chartMargin.Left + z,
            chartMargin.Top + w,
            Math.Max(minPlotSize.Width, width - chartMargin.Left - chartMargin.Right - z - aa - 1),
            Math.Max(minPlotSize.Height, height - chartMargin.Top - chartMargin.Bottom - x - w - 1));
        // Units per pixel on each axis. If Y has fewer, its range is widened to match X. For
        // example, an X span of 100 over 334 pixels gives about 0.299 and a Y span of 10 over 184
        // pixels about 0.054, so ExpandRange receives 10 * 0.299 / 0.054, about 55.1.
        if (EqualScale && !ShowRightYAxis)
        {
            float xScale, yScale;
            xScale = layoutXAxis.Span / area.Width;
            yScale = layoutLeftAxis.Span / area.Height;
            if (yScale < xScale)
            {
                layoutLeftAxis.ExpandRange(layoutLeftAxis.Span * xScale / yScale);
                // The widened range can produce wider tick labels, so the left column width and
                // the plot rectangle are computed again.
                layoutLeftAxis.CreateTickLayout(false, Math.Max(minPlotSize.Height, height - x - w - chartMargin.Top - chartMargin.Bottom), TickFont);
                y = Static.MeasureHeight(layoutLeftAxis.Caption, AxisCaptionFont);
                z = 1 + layoutLeftAxis.TickLayout.GetMaxLabelWidth() + layoutLeftAxis.TickLabelOffset + y;
                area = new Rectangle(
                    chartMargin.Left + z,
                    chartMargin.Top + w,
                    Math.Max(minPlotSize.Width, width - chartMargin.Left - chartMargin.Right - z - aa - 1),
                    Math.Max(minPlotSize.Height, height - chartMargin.Top - chartMargin.Bottom - x - w - 1));
            }
        }
        // When the title is wider than the plot, the font size is scaled by the width ratio, e.g.
        // 12 pt with a 400-pixel title over 334 pixels gives 12 * 334 / 400 = 10.02 pt. The height
        // the smaller font saves is given to the plot by moving its top up and making it taller.
        if (AutoShrinkTitle)
        {
            Size titleSize = Static.MeasureTextSize(title, TitleFont);
            if (titleSize.Width > area.Width)
            {
                float f = TitleFont.Size * area.Width / titleSize.Width;
                Font font = new Font(TitleFont.FontFamily, f, TitleFont.Style, TitleFont.Unit, TitleFont.GdiCharSet, TitleFont.GdiVerticalFont);
                Size size = Static.MeasureTextSize(title, font);
                int d = titleSize.Height - size.Height;
                area = new Rectangle(area.Left, area.Top - d, area.Width, area.Height + d);
            }
        }
        // The X tick layout comes last because only now is the final plot width known.
        layoutXAxis.CreateTickLayout(true, Math.Max(minPlotSize.Width, width - z - aa - chartMargin.Left - chartMargin.Right), TickFont);
        // The opposite case of the earlier equal-scale step: if X has fewer units per pixel than
        // Y, the X range is widened.
        if (equalScale && !ShowRightYAxis)
        {
            float xScale, yScale;
            xScale = layoutXAxis.Span / area.Width;
            yScale = layoutLeftAxis.Span / area.Height;
            if (xScale < yScale)
                layoutXAxis.ExpandRange(layoutXAxis.Span * yScale / xScale);
        }
        // Matrix(rect, points) maps the rectangle's (X, Y) corner to the first point, (X+Width, Y)
        // to the second and (X, Y+Height) to the third. So the axis minima land at the bottom-left
        // of the plot and larger Y values move up, which flips the screen's downward Y direction.
        RectangleF viewport = new RectangleF(layoutXAxis.ScaledMinimum, layoutLeftAxis.ScaledMinimum, layoutXAxis.ScaledSpan, layoutLeftAxis.ScaledSpan);
        PointF[] p = new PointF[] { new PointF(area.Left, area.Bottom), new PointF(area.Right, area.Bottom), new PointF(area.Left, area.Top) };
        leftMap = new CoordinateMap(new Matrix(viewport, p));
        if (ShowRightYAxis)
        {
            viewport = new RectangleF(layoutXAxis.ScaledMinimum, layoutRightAxis.ScaledMinimum, layoutXAxis.ScaledSpan, layoutRightAxis.ScaledSpan);
            rightMap = new CoordinateMap(new Matrix(viewport, p));
        }
    }
    #endregion
    #region IDisposable Member
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
    #region InitializeComponent
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // Chart2D
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "Chart2D";
        this.Size = new System.Drawing.Size(385, 243);
        this.ResumeLayout(false);

    }
    /// <summary>
    /// The ResetX and ShouldSerializeX methods are found by name by Windows Forms property
    /// descriptors; they drive the designer's Reset command and decide whether a value is written
    /// into designer code.
    /// </summary>
    private void ResetTitleColor()
    {
        TitleColor = Color.Empty;
    }
    private bool ShouldSerializeTitleColor()
    {
        return !titleColor.IsEmpty;
    }
    private void ResetGridColor()
    {
        GridColor = Color.FromArgb(30, 0, 0, 0);
    }
    private bool ShouldSerializeGridColor()
    {
        return !GridColor.Equals(Color.FromArgb(30, 0, 0, 0));
    }
    private void ResetAxisCaptionFont()
    {
        AxisCaptionFont = null;
    }
    private bool ShouldSerializeAxisCaptionFont()
    {
        return !(axisCaptionFont == null);
    }
    private void ResetChartMargin()
    {
        ChartMargin = new Padding(5, 10, 5, 5);
    }
    private bool ShouldSerializeChartMargin()
    {
        return !chartMargin.Equals(new Padding(5, 10, 5, 5));
    }
    private void ResetTitleFont()
    {
        TitleFont = null;
    }
    private bool ShouldSerializeTitleFont()
    {
        return !(titleFont == null);
    }
    private void ResetTickFont()
    {
        tickFont = null;
    }
    private bool ShouldSerializeTickFont()
    {
        return !(tickFont == null);
    }
    /// <summary>
    /// An axis is written into designer code only when HasCustomSettings reports that it differs
    /// from its defaults.
    /// </summary>
    private bool ShouldSerializeXAxis()
    {
        return xAxis.HasCustomSettings();
    }
    private void ResetXAxis()
    {
        xAxis = new Axis();
    }
    private bool ShouldSerializeLeftYAxis()
    {
        return leftYAxis.HasCustomSettings();
    }
    private void ResetLeftYAxis()
    {
        leftYAxis = new Axis();
    }
    private bool ShouldSerializeRightYAxis()
    {
        return rightYAxis.HasCustomSettings();
    }
    private void ResetRightYAxis()
    {
        rightYAxis = new Axis();
    }
    #endregion
    #region OnPaint
    /// <summary>
    /// Layout is redone on each paint from the current client size, and the result is stored in the
    /// fields that mouse handling uses.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        lock (syncRoot)
        {
            base.OnPaint(e);
            if (BeforeDraw != null)
            {
                FlagEventArgs args = new FlagEventArgs();
                BeforeDraw(this, args);
                if (args.Handled)
                    return;
            }
            UpdateLayout();
            // AutoScrollPosition is zero or negative, so this shifts the content-space drawing to
            // match the scrolled view.
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            DrawChart(e.Graphics, plotArea, shownXAxis, shownLeftYAxis, shownRightYAxis, leftAxisMap, rightAxisMap);
        }
    }
    #endregion
    #region DrawChart
    /// <summary>
    /// Hands user-defined ticks to the configured axis under the lock; no repaint is requested
    /// here, so they appear on the next paint.
    /// </summary>
    public void SetXAxisTicks(List<PriorityLabel> ticks)
    {
        lock (syncRoot)
        {
            XAxis.SetUserTicks(ticks);
        }
    }
    public void SetLeftYAxisTicks(List<PriorityLabel> ticks)
    {
        lock (syncRoot)
        {
            LeftYAxis.SetUserTicks(ticks);
        }
    }
    public void SetRightYAxisTicks(List<PriorityLabel> ticks)
    {
        lock (syncRoot)
        {
            RightYAxis.SetUserTicks(ticks);
        }
    }
    /// <summary>
    /// Draw order sets what covers what: plot background and frame first, then ticks and labels,
    /// title and captions, the design-time preview curves, and finally the layers, with the grid
    /// drawn right before GridLayer paints. Layers listed before GridLayer therefore lie beneath
    /// the grid lines.
    /// </summary>
    private void DrawChart(Graphics g, Rectangle area, Axis chartXAxis, Axis leftAxis, Axis rightAxis, CoordinateMap leftMap, CoordinateMap rightMap)
    {
        lock (syncRoot)
        {
            g.SmoothingMode = ChartSmoothingMode;
            using (SolidBrush b = new SolidBrush(Color.White))
            {
                b.Color = PlotBackColor;
                g.FillRectangle(b, area);
                g.DrawRectangle(axisPen, area);
                using (Pen linepen = new Pen(gridColor))
                {
                    // Labels and ticks are separate lists: every entry in GetAllTicks gets a tick
                    // mark, while only entries from GetLabels get text and grid lines.
                    PriorityLabel[] leftLabels = leftAxis.TickLayout.GetLabels();
                    PriorityLabel[] leftTicks = leftAxis.TickLayout.GetAllTicks();
                    if (leftTicks != null && leftTicks.Length > 0)
                    {
                        // X is fixed at the X axis minimum, which maps to the left edge, so each
                        // tick is drawn outward to the left from the frame. Ticks whose pixel Y
                        // falls outside the plot are skipped.
                        PointF p = new PointF(chartXAxis.ScaledMinimum, leftTicks[0].Value);
                        for (int i = 0; i < leftTicks.Length; i++)
                        {
                            p.Y = leftTicks[i].Value;
                            Point p2 = leftMap.ToPixel(p);
                            if (p2.Y >= area.Y && p2.Y <= area.Bottom)
                                g.DrawLine(axisPen, p2.X - leftAxis.GetTickLength(leftTicks[i].Mode), p2.Y, p2.X, p2.Y);
                        }
                    }
                    if (leftLabels != null && leftLabels.Length > 0)
                    {
                        PointF p = new PointF(chartXAxis.ScaledMinimum, 0);
                        for (int i = 0; i < leftLabels.Length; i++)
                        {
                            p.Y = leftLabels[i].Value;
                            Point p2 = leftMap.ToPixel(p);
                            // Empty labels keep their position but draw no text; labels are
                            // anchored TickLabelOffset pixels left of the frame.
                            if (leftLabels[i].Label != "" && p2.Y >= area.Y && p2.Y <= area.Bottom)
                            {
                                g.DrawString(leftAxis.LabelPrefix + leftLabels[i].Label + leftAxis.LabelSuffix, TickFont, axisTextBrush, p2.X - leftAxis.TickLabelOffset, p2.Y, Static.FarCenterFormat);
                            }
                        }
                    }
                    PriorityLabel[] rightLabels = null;
                    if (ShowRightYAxis)
                    {
                        rightLabels = rightAxis.TickLayout.GetLabels();
                        PriorityLabel[] rightTicks = rightAxis.TickLayout.GetAllTicks();
                        if (rightTicks != null && rightTicks.Length > 0)
                        {
                            // The right axis pins X at the X maximum, so its ticks start at the
                            // right edge of the plot and point outward.
                            PointF p = new PointF(chartXAxis.ScaledMaximum, rightTicks[0].Value);
                            for (int i = 0; i < rightTicks.Length; i++)
                            {
                                p.Y = rightTicks[i].Value;
                                Point p2 = rightMap.ToPixel(p);
                                if (p2.Y >= area.Y && p2.Y <= area.Bottom)
                                {
                                    g.DrawLine(axisPen, p2.X, p2.Y, p2.X + rightAxis.GetTickLength(rightTicks[i].Mode), p2.Y);
                                }
                            }
                        }
                        if (rightLabels != null && rightLabels.Length > 0)
                        {
                            PointF p = new PointF(chartXAxis.ScaledMaximum, 0);
                            for (int i = 0; i < rightLabels.Length; i++)
                            {
                                p.Y = rightLabels[i].Value;
                                Point p2 = rightMap.ToPixel(p);
                                if (rightLabels[i].Label != "" && p2.Y >= area.Y && p2.Y <= area.Bottom)
                                {
                                    // The anchor lies past the widest right label, and with the
                                    // far-aligned format every label ends at that point, giving a
                                    // column aligned on its right side.
                                    g.DrawString(rightAxis.LabelPrefix + rightLabels[i].Label + rightAxis.LabelSuffix, TickFont, axisTextBrush, p2.X + rightAxis.TickLabelOffset + rightAxis.TickLayout.GetMaxLabelWidth(), p2.Y, Static.FarCenterFormat);
                                }
                            }
                        }
                    }
                    PriorityLabel[] xLabels = chartXAxis.TickLayout.GetLabels();
                    PriorityLabel[] xTicks = chartXAxis.TickLayout.GetAllTicks();
                    if (xTicks != null && xTicks.Length > 0)
                    {
                        // Y is fixed at the left axis minimum, the bottom edge, so X ticks point
                        // downward from the frame.
                        PointF p = new PointF(xTicks[0].Value, leftAxis.ScaledMinimum);
                        for (int i = 0; i < xTicks.Length; i++)
                        {
                            p.X = xTicks[i].Value;
                            Point p2 = leftMap.ToPixel(p);
                            if (p2.X >= area.Left && p2.X <= area.Right)
                                g.DrawLine(axisPen, p2.X, p2.Y, p2.X, p2.Y + chartXAxis.GetTickLength(xTicks[i].Mode));
                        }
                    }
                    if (xLabels != null && xLabels.Length > 0)
                    {
                        PointF p = new PointF(0, leftAxis.ScaledMinimum);
                        for (int i = 0; i < xLabels.Length; i++)
                        {
                            p.X = xLabels[i].Value;
                            Point p2 = leftMap.ToPixel(p);
                            if (p2.X >= area.Left && p2.X <= area.Right && xLabels[i].Label != "")
                            {
                                g.DrawString(chartXAxis.LabelPrefix + xLabels[i].Label + chartXAxis.LabelSuffix, TickFont, axisTextBrush, p2.X, p2.Y + chartXAxis.TickLabelOffset, Static.CenterNearFormat);
                            }
                        }
                    }
                    if (Title != "")
                    {
                        // Works on a copy, or on a new scaled font, so that disposing it after
                        // drawing never affects TitleFont itself. The shrink factor repeats the
                        // one used in CalculateLayout, keeping the drawn title and the reserved
                        // height consistent.
                        Font font = (Font)TitleFont.Clone();
                        if (autoShrinkTitle)
                        {
                            int w = Static.MeasureWidth(title, TitleFont);
                            if (w > area.Width)
                            {
                                float f = TitleFont.Size * area.Width / w;
                                font = new Font(TitleFont.FontFamily, f, TitleFont.Style,
                                  TitleFont.Unit, TitleFont.GdiCharSet, TitleFont.GdiVerticalFont);
                            }
                        }
                        b.Color = TitleColor;
                        g.DrawString(Title, font, b, area.Left + 0.5f * area.Width, ChartMargin.Top, Static.CenterNearFormat);
                        font.Dispose();
                    }
                    if (chartXAxis.Caption != "")
                    {
                        b.Color = chartXAxis.Color;
                        // The caption sits under the tick labels, using the control FontHeight as
                        // the height of the tick label row.
                        g.DrawString(chartXAxis.Caption, AxisCaptionFont, b, (area.Left + area.Right) / 2, area.Bottom + chartXAxis.TickLabelOffset + FontHeight, Static.CenterNearFormat);
                    }
                    if (leftAxis.Caption != "")
                    {
                        // The container saves the current transform, so the translate and rotation
                        // for the vertical caption are undone by EndContainer. At -90 degrees the
                        // text reads from bottom to top, left of the left label column.
                        GraphicsContainer gCont = g.BeginContainer();
                        g.TranslateTransform(area.Left - leftAxis.TickLabelOffset - leftAxis.TickLayout.GetMaxLabelWidth(), (area.Top + area.Bottom) / 2);
                        g.RotateTransform(-90);
                        b.Color = leftAxis.Color;
                        g.DrawString(leftAxis.Caption, AxisCaptionFont, b, 0, 0, Static.CenterFarFormat);
                        g.EndContainer(gCont);
                    }
                    if (ShowRightYAxis && rightAxis.Caption != "")
                    {
                        GraphicsContainer gCont = g.BeginContainer();
                        g.TranslateTransform(area.Right + rightAxis.TickLabelOffset + rightAxis.TickLayout.GetMaxLabelWidth() + 2, (area.Top + area.Bottom) / 2);
                        // Rotated +90 degrees so the right caption reads from top to bottom,
                        // outside the right label column.
                        g.RotateTransform(90);
                        b.Color = rightAxis.Color;
                        g.DrawString(rightAxis.Caption, AxisCaptionFont, b, 0, 0, Static.CenterFarFormat);
                        g.EndContainer(gCont);
                    }
                    // In the designer, where no real data exists, a sine curve on the left axis
                    // and a cosine curve on the right axis preview how data will map: 101 points
                    // joined by 100 segments across the X range.
                    if (DesignMode)
                    {
                        GraphicsContainer gCont = g.BeginContainer();
                        g.SmoothingMode = ChartSmoothingMode;
                        g.Transform = leftMap.Matrix;
                        float lastx = float.NaN; float lasty = float.NaN;
                        using (Pen p = new Pen(leftAxis.Color))
                        {
                            // The world transform scales data units into pixels; scaling the pen
                            // by the inverse of the matrix's X and Y scale factors keeps the line
                            // about one pixel wide.
                            p.ScaleTransform(1f / g.Transform.Elements[0], 1f / g.Transform.Elements[3]);
                            for (int i = 0; i <= 100; i++)
                            {
                                float x = chartXAxis.ScaledMinimum + chartXAxis.ScaledSpan / 100f * i;
                                float y = (float)(0.5 * (leftAxis.ScaledMinimum + leftAxis.ScaledMaximum) + 0.9 * Math.Sin(2 * Math.PI / 100 * i) * leftAxis.ScaledSpan / 2);
                                if (!float.IsNaN(lastx))
                                {
                                    g.DrawLine(p, lastx, lasty, x, y);
                                }
                                lastx = x; lasty = y;
                            }
                        }
                        g.EndContainer(gCont);
                        if (ShowRightYAxis)
                        {
                            gCont = g.BeginContainer();
                            g.SmoothingMode = ChartSmoothingMode;
                            g.Transform = rightMap.Matrix;
                            lastx = float.NaN; lasty = float.NaN;

                            using (Pen p = new Pen(rightAxis.Color))
                            {
                                p.ScaleTransform(1f / g.Transform.Elements[0], 1f / g.Transform.Elements[3]);
                                for (int i = 0; i <= 100; i++)
                                {
                                    float x = chartXAxis.ScaledMinimum + chartXAxis.ScaledSpan / 100f * i;
                                    float y = (float)(0.5 * (rightAxis.ScaledMinimum + rightAxis.ScaledMaximum) + 0.8 * Math.Cos(2 * Math.PI / 100 * i) * rightAxis.ScaledSpan / 2);
                                    if (!float.IsNaN(lastx))
                                    {
                                        g.DrawLine(p, lastx, lasty, x, y);
                                    }
                                    lastx = x; lasty = y;
                                }
                            }
                            g.EndContainer(gCont);
                        }
                    }
                    for (int i = 0; i < layers.Count; i++)
                    {
                        LayerForChart layer;
                        layer = layers[i];
                        if (!layer.Visible)
                            continue;
                        // A layer tied to the right axis is skipped while that axis is hidden,
                        // since rightMap then carries no real mapping.
                        if (layer.LayerType == LayerType.Plot2 && !ShowRightYAxis)
                            continue;
                        if (layer.Equals(GridLayer)
                            && chartXAxis.ShowGrid
                            && xLabels != null
                            && xLabels.Length > 0)
                        {
                            PointF p = new PointF(0, leftAxis.ScaledMinimum);
                            for (int j = 0; j < xLabels.Length; j++)
                            {
                                p.X = xLabels[j].Value;
                                Point p2 = leftMap.ToPixel(p);
                                // Bounds are exclusive, so grid lines never overdraw the frame.
                                if (p2.X > area.Left && p2.X < area.Right)
                                    g.DrawLine(linepen, p2.X, area.Top, p2.X, area.Bottom);
                            }
                        }
                        if (layer.Equals(GridLayer)
                            && leftAxis.ShowGrid
                            && leftLabels != null
                            && leftLabels.Length > 0)
                        {
                            PointF p = new PointF(chartXAxis.ScaledMinimum, 0);
                            for (int j = 0; j < leftLabels.Length; j++)
                            {
                                p.Y = leftLabels[j].Value;
                                Point p2 = leftMap.ToPixel(p);
                                if (p2.Y > area.Top && p2.Y < area.Bottom)
                                    g.DrawLine(linepen, area.Left, p2.Y, area.Right, p2.Y);
                            }
                        }
                        if (layer.Equals(GridLayer)
                            && ShowRightYAxis
                            && rightAxis.ShowGrid
                            && rightLabels != null
                            && rightLabels.Length > 0)
                        {
                            PointF p = new PointF(chartXAxis.ScaledMaximum, 0);
                            for (int j = 0; j < rightLabels.Length; j++)
                            {
                                p.Y = rightLabels[j].Value;
                                Point p2 = rightMap.ToPixel(p);
                                if (p2.Y > area.Top && p2.Y < area.Bottom)
                                    g.DrawLine(linepen, area.Left, p2.Y, area.Right, p2.Y);
                            }
                        }
                        GraphicsContainer gCont;
                        gCont = g.BeginContainer();
                        g.SmoothingMode = ChartSmoothingMode;
                        // The clip is set one pixel inside the frame so layer drawing cannot cover
                        // the border. Plot1 layers draw in left-axis data units and Plot2 layers
                        // in right-axis units; any other layer type draws in pixels without a
                        // clip.
                        g.SetClip(new RectangleF(area.Left + 1, area.Top + 1, area.Width - 1, area.Height - 1));
                        if (layer.LayerType == LayerType.Plot1)
                            g.Transform = leftMap.Matrix;
                        else if (layer.LayerType == LayerType.Plot2)
                            g.Transform = rightMap.Matrix;
                        else
                            g.ResetClip();
                        // Both maps are passed, so a layer can convert coordinates for either axis
                        // itself.
                        layer.LayerPaint(new LayerPaintArgs(area, g, leftMap, rightMap));
                        g.EndContainer(gCont);
                    }
                }
            }
        }
    }
    #endregion
    #region OnClientSizeChanged
    protected override void OnClientSizeChanged(EventArgs e)
    {
        base.OnClientSizeChanged(e);
        Invalidate();
    }
    #endregion
    #region OnFontChanged
    protected override void OnFontChanged(EventArgs e)
    {
        base.OnFontChanged(e);
        // Runs when at least one of the three fonts still follows the control font; the cached
        // tick height is measured again and the chart repaints.
        if (tickFont == null || axisCaptionFont == null || titleFont == null)
        {
            tickFontHeight = Static.MeasureHeight("Xg", TickFont);
            Invalidate();
        }
    }
    #endregion
    #region ToString
    public override string ToString()
    {
        return Name;
    }
    #endregion
    #region UpdateLayout
    private void UpdateLayout()
    {
        // While hidden or suspended, plotArea and the two maps keep their last values. A chart
        // painted while hidden before its first layout (Mono paints hidden tabs) is laid out once.
        if (!Visible && leftAxisMap != null)
            return;
        if (updateSuspendCount == 0)
            CalculateLayout(Math.Max(AutoScrollMinSize.Width, ClientSize.Width),
              Math.Max(AutoScrollMinSize.Height, ClientSize.Height),
              out plotArea, out shownXAxis, out shownLeftYAxis, out shownRightYAxis, out leftAxisMap, out rightAxisMap);
    }
    #endregion
    #region Layers
    [Description("Liste der darzustellenden Layer")]
    [Category("Chart2D")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IList<LayerForChart> Layers
    {
        // Returns the same list that DrawChart iterates, so layers added through it are drawn on
        // the next paint.
        get
        {
            lock (syncRoot)
            {
                return layers;
            }
        }
    }
    #endregion
    #region AddLayer
    /// <summary>
    /// Appends to the end of the list, so the new layer is drawn on top of the existing ones; no
    /// repaint is requested here.
    /// </summary>
    public void AddLayer(LayerForChart layer)
    {
        lock (syncRoot)
        {
            layers.Add(layer);
        }
    }
    #endregion
    #region GridLayer
    [Category("Chart2D"), Description("Bestimmt, in welchem Layer das Grid gezeichnet wird (bevor die entsprechende LayerPaint-Methode aufgerufen wird)!")]
    [DefaultValue(null)]
    public LayerForChart GridLayer
    {
        get { return gridLayer; }
        set
        {
            lock (syncRoot)
            {
                if (gridLayer != value)
                {
                    gridLayer = value;
                    Invalidate();
                }
            }
        }
    }
    #endregion
    #region Mouse
    /// <summary>
    /// Each mouse kind is reported under its own Stage value before the base event runs: click
    /// Step1, double click Step2, move Step3, release Step4, press Step5, wheel Step6.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        RaiseMouseEvent(Stage.Step1, e);
        base.OnMouseClick(e);
    }
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        RaiseMouseEvent(Stage.Step2, e);
        base.OnMouseDoubleClick(e);
    }
    protected override void OnMouseMove(MouseEventArgs e)
    {
        RaiseMouseEvent(Stage.Step3, e);
        base.OnMouseMove(e);
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
        RaiseMouseEvent(Stage.Step5, e);
        base.OnMouseDown(e);
    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
        RaiseMouseEvent(Stage.Step4, e);
        base.OnMouseUp(e);
    }
    protected override void OnMouseWheel(MouseEventArgs e)
    {
        RaiseMouseEvent(Stage.Step6, e);
        base.OnMouseWheel(e);
    }
    #endregion
    #endregion
}
