/*
 * A Windows Forms control that lays out and draws a polar chart, either as a full circle or as an
 * upper half circle, with angle marks, radial grid and labels, a title, four side captions and a
 * list of layers. On screen, OnPaint raises BeforePaint, which can cancel, and then has
 * UpdateDrawInfos rebuild the cached PlotLayout in m_DrawInfos through CreateDrawInfos. DrawChart
 * then paints that layout. The mouse overrides pass through FireChartMouseEvent, which hit-tests
 * against the layout cached by the last on-screen paint. BeginUpdate and EndUpdate keep a nesting
 * counter that freezes this layout, while DrawToGraphics builds a separate layout for any
 * requested size and leaves the cache alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Design;             // Ermöglicht die Einbindung eines Designers.
using System.Drawing.Drawing2D;

using System.Runtime.CompilerServices;

using Microsoft.Win32;

using ALSAZO.GUI;

/// <summary>
/// PolarChart2D
/// </summary>
[DefaultEvent("ChartMouseEvent")]
[DefaultValue("Title")]
public partial class PolarChart2D : UserControl
{
	#region "fields and props and events"
	/// <summary>
	/// Wird ausgelöst, bevor das Diagramm gezeichnet wird.
	/// Der Zeichenvorgang kann abgebrochen werden.
	/// </summary>
	[Category("PolarChart2D"),
		Description("Wird ausgelöst, bevor das Diagramm gezeichnet wird. Der Zeichenvorgang kann abgebrochen werden.")]
	public event SelectionHandler BeforePaint;
	/// <summary>
	/// Wird ausgelöst, bevor das Diagramm als Bitmap exportiert werden soll. 
	/// Der Zeichenvorgang kann abgebrochen werden.
	/// </summary>
	[Category("PolarChart2D"),
		Description("Wird ausgelöst, bevor das Diagramm als Bitmap exportiert werden soll. Der Zeichenvorgang kann abgebrochen werden.")]
	public event SelectionHandler BeforeExport;
	/// <summary>
	/// Occures on any mouseaction on the chart. Arguments contains information about the position and type of event.
	/// </summary>
	[Category("PolarChart2D"),
		Description("Occures on any mouseaction on the chart. Arguments contains information about respective ChartArea, real coordinates and type of event.")]
	public event PlotHandler ChartMouse;

	/// <summary>
	/// Defaults to White, which ResetPlotBackColor and ShouldSerializePlotBackColor also use; only
	/// an explicitly empty color makes PlotBackColor fall back to BackColor.
	/// </summary>
	Color m_PlotBackColor = Color.White;

	/// <summary>
	/// Nesting depth of BeginUpdate calls; while it is above zero, UpdateDrawInfos keeps the
	/// previous layout and paints reuse it.
	/// </summary>
	int m_BlockUpdate;
	AngleAxisDefinition m_angularAxisDef;
	RadialAxis m_yAxisDef;

	Padding m_margin;
	/// <summary>
	/// Layout from the last on-screen paint, null until one succeeds; FireChartMouseEvent raises
	/// nothing while it is null.
	/// </summary>
	PlotLayout m_DrawInfos;

	Font m_tickLabelFont;
	/// <summary>
	/// The same ARGB integer is repeated in ShouldSerializeGridColor and ResetGridColor, so all
	/// three must change together.
	/// </summary>
	Color m_gridColor = Color.FromArgb(0x1e000000);

	List<PolarLayer> m_layers;

	/// <summary>
	/// While this is null, or names a layer that is not in m_layers or is invisible, no grid is
	/// drawn, because DrawChart draws the grid only just before a matching visible layer.
	/// </summary>
	PolarLayer m_gridLayer = null;


	System.Drawing.Font m_chartTitleFont = null;
	int m_chartTitleGap = 0;

	int m_captionGap;
	Font m_captionFont;
	/// <summary>
	/// Index 0 is top, 1 right, 2 bottom, 3 left; the constructor and the setters keep every entry
	/// a non-null string, so the layout code can read Length directly.
	/// </summary>
	String[] m_Captions;

	String m_ChartTitle = "";
	/// <summary>
	/// Title for the chart
	/// </summary>
	[Category("PolarChart2D"),
	Description("Title for the chart"),
	RefreshProperties(RefreshProperties.Repaint),
	DefaultValue("")]
	public String Title
	{
		get { return m_ChartTitle; }
		// Null becomes "" so that CreateDrawInfos and DrawChart can test Title.Length without a
		// null check.
		set { if (m_ChartTitle != value) { m_ChartTitle = value == null ? "" : value; Invalidate(); } }
	}

	/// <summary>
	/// Gap in Pixel between Chart (or Label) and the Title on top of it
	/// </summary>
	[Category("PolarChart2D"),
	Description("Gap in Pixel between Chart (or Label) and the Title on top of it"),
	RefreshProperties(RefreshProperties.Repaint),
	DefaultValue(0)]
	public int TitleGap
	{
		get { return m_chartTitleGap; }
		set { if (m_chartTitleGap != value) { m_chartTitleGap = value; Invalidate(); } }
	}

	/// <summary>
	/// Caption on Top of the chart
	/// </summary>
	[Category("PolarChart2D"),
	Description("Caption on Top of the chart"),
	RefreshProperties(RefreshProperties.Repaint),
	DefaultValue("")]
	public String CaptionTop
	{
		get { return m_Captions[0]; }
		// Unlike Title, the caption setters invalidate even when the value is unchanged.
		set { m_Captions[0] = value == null ? "" : value; Invalidate(); }
	}

	/// <summary>
	/// Caption right from the chart
	/// </summary>
	[Category("PolarChart2D"),
	Description("Caption right from the chart"),
	RefreshProperties(RefreshProperties.Repaint),
	DefaultValue("")]
	public String CaptionRight
	{
		get { return m_Captions[1]; }
		set { m_Captions[1] = value == null ? "" : value; Invalidate(); }
	}

	/// <summary>
	/// Caption below the chart
	/// </summary>
	[Category("PolarChart2D"),
	Description("Caption below the chart"),
	RefreshProperties(RefreshProperties.Repaint),
	DefaultValue("")]
	public String CaptionBottom
	{
		get { return m_Captions[2]; }
		set { m_Captions[2] = value == null ? "" : value; Invalidate(); }
	}

	/// <summary>
	/// Caption left from the chart
	/// </summary>
	[Category("PolarChart2D"),
	Description("Caption left from the chart"),
	RefreshProperties(RefreshProperties.Repaint),
	DefaultValue("")]
	public String CaptionLeft
	{
		get { return m_Captions[3]; }
		set { m_Captions[3] = value == null ? "" : value; Invalidate(); }
	}

	/// <summary>
	/// Gap in Pixel between Chart (or Label) and the Captions
	/// </summary>
	[Category("PolarChart2D"),
	Description("Gap in Pixel between Chart (or Label) and the Captions"),
	RefreshProperties(RefreshProperties.Repaint),
	DefaultValue(0)]
	public int CaptionGap
	{
		get { return m_captionGap; }
		set { if (m_captionGap != value) { m_captionGap = value; Invalidate(); } }
	}

	/// <summary>
	/// Font for the captions
	/// </summary>
	[Category("PolarChart2D"),
	RefreshProperties(RefreshProperties.Repaint),
	Description("Font for the captions")]
	public Font CaptionFont
	{
		// An unset caption font follows the control's Font, so changing Font also changes caption
		// measuring and drawing.
		get { if (m_captionFont != null) { return m_captionFont; } else { return Font; } }
		set { m_captionFont = value; Invalidate(); }
	}

	/// <summary>
	/// Font for the title for the chart
	/// </summary>
	[Category("PolarChart2D"),
	RefreshProperties(RefreshProperties.Repaint),
	Description("Font for the title for the chart")]
	public new Font TitleFont
	{
		get { if (m_chartTitleFont == null) {return Font; } else { return m_chartTitleFont; } }
		// The reference comparison means that assigning a new Font object with equal settings
		// still repaints.
		set { if (!ReferenceEquals(m_chartTitleFont,value)) { m_chartTitleFont = value; Invalidate(); } }
	}


	/// <summary>
	/// Axis-Definition for angle-values
	/// </summary>
	[Category("PolarChart2D"),
	Description("Axis-Definition for angle-values"),
	RefreshProperties(RefreshProperties.Repaint),
	TypeConverter(typeof(PolarAxisConverter))]
	public AngleAxisDefinition XAxisDefinition
	{
		get { return m_angularAxisDef; }
		// Only replacing the axis object repaints here; changing properties on the existing object
		// does not go through this setter.
		set { if (!ReferenceEquals(m_angularAxisDef, value)) { m_angularAxisDef = value; Invalidate(); } }
	}

	/// <summary>
	/// Bestimmt, in welchem Layer das Grid gezeichnet wird (bevor die entsprechende LayerPaint-Methode aufgerufen wird)!
	/// </summary>
	[Category("PolarChart2D"),
	Description("Bestimmt, in welchem Layer das Grid gezeichnet wird (bevor die entsprechende LayerPaint-Methode aufgerufen wird)!"),
	DefaultValue(null)]
	public PolarLayer GridLayer
	{
		get { return m_gridLayer; }
		set { if (!ReferenceEquals(m_gridLayer,value)) { m_gridLayer = value; Invalidate(); } }
	}
	/// <summary>
	/// Color for Grid-Lines
	/// </summary>
	[Category("PolarChart2D"),
	Description("Color for Grid-Lines"),
	Editor(typeof(ColorValueEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public Color GridColor
	{
		// An empty stored color makes the grid follow ForeColor.
		get { if (m_gridColor.IsEmpty) { return ForeColor; } else { return m_gridColor; } }
		set { m_gridColor = value; Invalidate(); }
	}
	/// <summary>
	/// Axis-Definition for y-values
	/// </summary>
	[Category("PolarChart2D"),
	Description("Axis-Definition for y-values"),
	RefreshProperties(RefreshProperties.Repaint),
	TypeConverter(typeof(RadialAxisConverter))]
	public RadialAxis YAxisDefinition
	{
		get { return m_yAxisDef; }
		set { if (!ReferenceEquals(m_yAxisDef, value)) { m_yAxisDef = value; Invalidate(); } }
	}


	/// <summary>
	/// BackColor for Plot-Area
	/// </summary>
	[Category("PolarChart2D"),
	Description("BackColor for Plot-Area")]
	public Color PlotBackColor
	{
		get { if (!m_PlotBackColor.IsEmpty) { return m_PlotBackColor; } else { return BackColor; } }
		set { if (!m_PlotBackColor.Equals(value)) { m_PlotBackColor = value; Invalidate(); } }
	}

	/// <summary>
	/// Margin around the MainChart.
	/// </summary>
	[Category("PolarChart2D"),
	Description("Margin around the MainChart.")]
	public Padding Margin
	{
		get { return m_margin; }
		set { if (!m_margin.Equals(value)) { m_margin = value; Invalidate(); } }
	}


	/// <summary>
	/// Font, welcher für die Beschriftung der Achsenwerte verwendet wird.
	/// </summary>
	[Category("PolarChart2D"),
	RefreshProperties(RefreshProperties.Repaint),
	Description("Font for the Tick-Labels")]
	public new Font TickLabelFont
	{
		get { if (m_tickLabelFont != null) { return m_tickLabelFont; } else { return Font; } }
		set { if (!ReferenceEquals(m_tickLabelFont, value)) { m_tickLabelFont = value; Invalidate(); } }
	}


	/// <summary>
	/// Liste der darzustellenden Daten-Layer (nur innerhalb des Kreises)
	/// </summary>
	[Category("PolarChart2D"),
	Description("Liste der darzustellenden Daten-Layer (nur innerhalb des Kreises)")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public List<PolarLayer> Layers
	{
		// The live list is returned, so adding or removing layers does not invalidate by itself;
		// Content serialization makes the designer write out the items rather than replace the
		// list.
		get { return m_layers; }
	}

	SmoothingMode m_SmoothingMode = SmoothingMode.AntiAlias;
	/// <summary>
	/// Default SmootingMode for Grid- and LayerPaint
	/// </summary>
	[Category("PolarChart2D"),
	Description("Default SmootingMode for Grid- and LayerPaint"),
	DefaultValue(SmoothingMode.AntiAlias)]
	public SmoothingMode PlotSmoothingMode
	{
		get
		{
			// The setter called here also invalidates, so the first read after the mode was set to
			// Invalid queues another repaint.
			if (m_SmoothingMode == SmoothingMode.Invalid)
			{
				// Da Value-Type und kein Referenz-Type und somit nie Null kann Invalid als "null" interpretiert werden.
				PlotSmoothingMode = SmoothingMode.AntiAlias; //dabei wird m_SmoothingMode gesetzt da gleiche Klasseninstanz
			}
			return m_SmoothingMode;
		}
		set
		{
			if (m_SmoothingMode!=value)
			{
				m_SmoothingMode = value;
				Invalidate();
			}
		}
	}
	#endregion

	#region "Serialization-DefaultValue"

	/// <summary>
	/// The designer finds ResetX and ShouldSerializeX by property name; the defaults here must
	/// match the constructor and the field initializers, or designer files will contain spurious
	/// values.
	/// </summary>
	private void ResetMargin()
	{
		m_margin = new Padding(5);
	}
	private bool ShouldSerializeMargin()
	{
		return !m_margin.Equals(new Padding(5));
	}
	private void ResetTickLabelFont()
	{
		// This reset goes through the property setter and therefore repaints, while the other
		// resets only clear the field.
		TickLabelFont = null;
	}
	private bool ShouldSerializeTickLabelFont()
	{
		return (m_tickLabelFont != null);
	}
	private void ResetCaptionFont()
	{
		m_captionFont = null;
	}
	private bool ShouldSerializeCaptionFont()
	{
		return (m_captionFont != null);
	}
	private void ResetTitleFont()
	{
		m_chartTitleFont = null;
	}
	private bool ShouldSerializeTitleFont()
	{
		return (this.m_chartTitleFont != null);
	}
	private void ResetPlotBackColor()
	{
		m_PlotBackColor = Color.White;
	}
	private bool ShouldSerializePlotBackColor()
	{
		// Compared against White, matching the field initializer, not against Color.Empty.
		return (m_PlotBackColor != Color.White);
	}
	private void ResetXAxisDefinition()
	{
		m_angularAxisDef = new AngleAxisDefinition();
	}
	private bool ShouldSerializeXAxisDefinition()
	{
		// Whether the angle axis is written out is decided by the axis object itself.
		return m_angularAxisDef.HasNonDefaultValues();
	}
	private void ResetYAxisDefinition()
	{
		m_yAxisDef = new RadialAxis();
	}
	private bool ShouldSerializeYAxisDefinition()
	{
		return m_yAxisDef.HasNonDefaultValues();
	}
	private bool ShouldSerializeGridColor()
	{
		// Comparing ARGB integers means that any color with the same ARGB value counts as the
		// default, whether it is named or not.
		return !(m_gridColor.ToArgb() == 0x1e000000);
	}
	private void ResetGridColor()
	{
		m_gridColor = System.Drawing.Color.FromArgb(0x1e000000);
	}
	#endregion


	#region Handle X-DATA Dock-Area
	/// <summary>
	/// Initializes a new instance of the <see cref="PolarChart2D"/> class.
	/// </summary>
	public PolarChart2D()
	{
		// These axis defaults match what ResetXAxisDefinition and ResetYAxisDefinition create.
		m_angularAxisDef = new AngleAxisDefinition();
		m_yAxisDef = new RadialAxis();

		m_margin = new Padding(5);

		m_layers = new List<PolarLayer>();

		m_DrawInfos = null;

		m_chartTitleFont = null;
		m_chartTitleGap = 0;
		m_captionGap = 0;
		m_captionFont = null;
		m_Captions = new String[4];
		// Filling with "" keeps the non-null invariant that the caption getters and the layout
		// code rely on.
		for (int i = 0; i < m_Captions.Length; i++) { m_Captions[i] = ""; } 

		// Double buffering with all painting done in WM_PAINT avoids flicker from a separate
		// background erase; UpdateStyles applies the styles at once.
		SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		SetStyle(ControlStyles.UserPaint, true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		UpdateStyles();

		// Runs last, so the designer's 100×100 size and minimum size override anything set before
		// it.
		InitializeComponent();
	}
	#endregion
	#region Events

	/// <summary>
	/// Handles the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
	/// </summary>
	/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
	protected override void OnPaint(PaintEventArgs e)
	{
		// The base call raises the Paint event first, so anything drawn by Paint subscribers ends
		// up beneath the chart.
		base.OnPaint(e);

		// A subscriber that sets Handled skips both the layout update and the drawing, leaving
		// only what base.OnPaint produced.
		if (BeforePaint != null)
		{
			FlagEventArgs infos = new FlagEventArgs();
			BeforePaint(this, infos);
			if (infos.Handled)
			{
				return;
			}
		}

		UpdateDrawInfos();
		// Null when no layout was ever built, for example while the control was invisible or
		// updates were blocked from the start.
		if (m_DrawInfos == null)
		{
			return;
		}
		// Shifts drawing by the scroll offset so the chart scrolls when AutoScrollMinSize is
		// larger than the client area.
		e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);

		DrawChart(e.Graphics, m_DrawInfos);
	}


	/// <summary>
	/// Fires the event indicating that the panel has been resized.
	/// </summary>
	/// <param name="eventargs">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected override void OnResize(EventArgs eventargs)
	{
		base.OnResize(eventargs);
		// The layout depends on ClientSize, so every resize forces a full re-layout and repaint.
		Invalidate();
	}


	/// <summary>
	/// Handles the <see cref="E:System.Windows.Forms.Control.Click"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected override void OnMouseClick(MouseEventArgs eventargs)
	{
		// Stages map as click Step1, double click Step2, move Step3, up Step4, down Step5, wheel
		// Step6; ChartMouse is raised before the base handler raises the standard mouse event.
		FireChartMouseEvent(Stage.Step1, eventargs);
		base.OnMouseClick(eventargs);
	}
	/// <summary>
	/// Handles the <see cref="E:System.Windows.Forms.Control.MouseMove"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseMove(MouseEventArgs eventargs)
	{
		FireChartMouseEvent(Stage.Step3, eventargs);
		base.OnMouseMove(eventargs);
	}
	/// <summary>
	/// Handles the <see cref="E:System.Windows.Forms.Control.DoubleClick"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
	protected override void OnMouseDoubleClick(MouseEventArgs eventargs)
	{
		FireChartMouseEvent(Stage.Step2, eventargs);
		base.OnMouseDoubleClick(eventargs);
	}
	/// <summary>
	/// Handles the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseDown(MouseEventArgs eventargs)
	{
		FireChartMouseEvent(Stage.Step5, eventargs);
		base.OnMouseDown(eventargs);
	}
	/// <summary>
	/// Handles the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseUp(MouseEventArgs eventargs)
	{
		FireChartMouseEvent(Stage.Step4, eventargs);
		base.OnMouseUp(eventargs);
	}
	/// <summary>
	/// Handles the <see cref="E:System.Windows.Forms.Control.MouseWheel"/> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseWheel(MouseEventArgs eventargs)
	{
		FireChartMouseEvent(Stage.Step6, eventargs);
		base.OnMouseWheel(eventargs);
	}
	#endregion

	#region Create-Methods
	private void UpdateDrawInfos()
	{
		// While the control is hidden, m_DrawInfos keeps whatever layout it had.
		if (!Visible)
			return;
		if (m_BlockUpdate == 0)
		{
			// Each dimension is the larger of the scroll minimum and the client size; for a
			// 300×200 client with a 400×0 minimum, the layout is built for 400×200.
			CreateDrawInfos(Math.Max(AutoScrollMinSize.Width, ClientSize.Width), Math.Max(AutoScrollMinSize.Height, ClientSize.Height), out m_DrawInfos);
		}
	}


	/// <summary>
	/// Builds a fresh PlotLayout for the given pixel size: it reserves space for tick labels, title
	/// and captions, fits the circle or half circle into the rest, builds the outline path, picks
	/// angle marks that do not overlap, and prepares the radial tick layout.
	/// </summary>
	private void CreateDrawInfos(int Width, int Height, out PlotLayout AreaDrawInfos)
	{
		AreaDrawInfos = new PlotLayout(m_yAxisDef, m_angularAxisDef);

		int tmp;
		int tmp1;

		// "9" serves as a sample glyph for a single text line height.
		int iLabelHeight = Static.MeasureHeight("9", TickLabelFont);
		int iCaptionHeight = Static.MeasureHeight("9", CaptionFont);
		// The labels at 180° and 0° are the ones beside the circle horizontally, so their widths
		// set the side space reserved beside the circle.
		int iLeftLabelWidth = Static.MeasureWidth(AreaDrawInfos.FormatAngle(180f), TickLabelFont);
		int iRightLabelWidth = Static.MeasureWidth(AreaDrawInfos.FormatAngle(0f), TickLabelFont);

		// Platz für Achsenbeschriftung
		int iSpaceTop = iLabelHeight + m_angularAxisDef.TickLength;
		int iSpaceBottom = iLabelHeight;
		// For a half circle, the space below the baseline holds the radial axis ticks, so the
		// radial tick length is reserved instead of the angular one.
		iSpaceBottom += m_angularAxisDef.HalfCircle ? m_yAxisDef.TickLength : m_angularAxisDef.TickLength;
		// Each side reserves the wider of the radial format sample and the horizontal angle label,
		// plus the tick length.
		int iSpaceLeft = m_angularAxisDef.TickLength + Math.Max(Static.MeasureWidth(m_yAxisDef.Format, TickLabelFont), iLeftLabelWidth);
		int iSpaceRight = m_angularAxisDef.TickLength + Math.Max(Static.MeasureWidth(m_yAxisDef.Format, TickLabelFont), iRightLabelWidth);

		// Title and top caption both stack above the chart, so their heights and gaps add up in
		// iSpaceTop.
		if (Title.Length > 0)
		{
			iSpaceTop += Static.MeasureHeight(Title, TitleFont) + m_chartTitleGap;
		}
		if (m_Captions[0].Length > 0)
		{
			iSpaceTop += iCaptionHeight + m_captionGap;
		}
		if (m_Captions[2].Length > 0)
		{
			iSpaceBottom += iCaptionHeight + m_captionGap;
		}
		if (m_Captions[3].Length > 0)
		{
			iSpaceLeft += Static.MeasureWidth(m_Captions[3], CaptionFont) + m_captionGap;
		}
		if (m_Captions[1].Length > 0)
		{
			iSpaceRight += Static.MeasureWidth(m_Captions[1], CaptionFont) + m_captionGap;
		}

		RectangleF AreaRect = new RectangleF(m_margin.Left + iSpaceLeft, (float)(m_margin.Top + iSpaceTop), 
			(float)(Width - m_margin.Left - m_margin.Right - iSpaceLeft - iSpaceRight), 
			(float)(Height - m_margin.Top - m_margin.Bottom - iSpaceTop - iSpaceBottom));
		
		if (m_angularAxisDef.HalfCircle) {
			// A half circle is 2r wide and r tall, so r is the smaller of half the width and the
			// full height; in a 400×150 area r = 150, the width shrinks by 50 on each side to 300,
			// and the center sits on the bottom edge.
			AreaDrawInfos.ChartRadius = Math.Min(0.5f * AreaRect.Width, AreaRect.Height);
			AreaRect.Inflate(-0.5f * Math.Max(0, AreaRect.Width - 2 * AreaDrawInfos.ChartRadius), -0.5f * Math.Max(0, AreaRect.Height - AreaDrawInfos.ChartRadius));
			AreaDrawInfos.ChartCenter = new PointF(0.50f * (AreaRect.Left + AreaRect.Right), AreaRect.Bottom);
		} else {
			// A full circle takes half the smaller side; in a 400×300 area r = 150 and the width
			// shrinks by 50 on each side. The center is the midpoint, which a symmetric inflate
			// leaves in place.
			AreaDrawInfos.ChartRadius = 0.5f * Math.Min(AreaRect.Width, AreaRect.Height);
			AreaRect.Inflate(-0.5f * Math.Max(0, AreaRect.Width - 2 * AreaDrawInfos.ChartRadius), 0.5f * Math.Max(0, AreaRect.Height - 2 * AreaDrawInfos.ChartRadius));
			AreaDrawInfos.ChartCenter = new PointF(0.50f * (AreaRect.Left + AreaRect.Right), 0.50f * (AreaRect.Top + AreaRect.Bottom));
		}
		float CircleRadius = AreaDrawInfos.ChartRadius;

		AreaDrawInfos.ChartGraphicPath = new GraphicsPath();
		// In GDI+ screen coordinates, a start of -180 is the leftmost point and a positive sweep
		// runs clockwise on screen, so a 180° sweep traces the upper half and 360° traces the
		// whole circle.
		AreaDrawInfos.ChartGraphicPath.AddArc(AreaDrawInfos.ChartCenter.X - CircleRadius, AreaDrawInfos.ChartCenter.Y - CircleRadius,
				2 * CircleRadius, 2 * CircleRadius, -180, (m_angularAxisDef.HalfCircle ? 180 : 360));

		if (m_angularAxisDef.HalfCircle)
			// Add base-Line
			AreaDrawInfos.ChartGraphicPath.AddLine(AreaDrawInfos.ChartCenter.X - CircleRadius, AreaDrawInfos.ChartCenter.Y,
				AreaDrawInfos.ChartCenter.X + CircleRadius, AreaDrawInfos.ChartCenter.Y);

		#region X-Ticks
		int iTickStepWidth = 0;
		RectangleF rcPreviousLabel;
		RectangleF rcCurrentLabel;
		bool Process;
		// The label area below is the outline's bounds widened by the same amounts reserved for
		// tick labels, and DrawChart positions the title and captions against it.
		RectangleF graphicpathbound = AreaDrawInfos.ChartGraphicPath.GetBounds();

		int iAreaTop = (int)Math.Floor(graphicpathbound.Top) - iLabelHeight - m_angularAxisDef.TickLength;
		int iAreaHeight = (int)Math.Ceiling(graphicpathbound.Height) + iLabelHeight + m_angularAxisDef.TickLength;
		iAreaHeight += iLabelHeight + (m_angularAxisDef.HalfCircle ? m_yAxisDef.TickLength : m_angularAxisDef.TickLength);
		int iAreaLeft = (int)Math.Floor(graphicpathbound.Left) - m_angularAxisDef.TickLength - iLeftLabelWidth;
		int iAreaWidth = (int)Math.Ceiling(graphicpathbound.Width) + m_angularAxisDef.TickLength + iLeftLabelWidth;
		iAreaWidth += m_angularAxisDef.TickLength + iRightLabelWidth;
		AreaDrawInfos.TickLabelAreaRect = new Rectangle(iAreaLeft, iAreaTop, iAreaWidth, iAreaHeight);

		// Each AngleMarks flag set on the axis is tried in enum order, and the first whose labels
		// fit without overlap wins through the break. If none fits, the mark list keeps the last
		// try's labels up to the first overlap, and no ticks are added here.
		foreach (AngleMarks lAxis in Enum.GetValues(typeof(AngleMarks)))
		{
			if ((m_angularAxisDef.Marks & lAxis) == lAxis)
			{
				AreaDrawInfos.AngularAxisMarkList.Clear();

				iTickStepWidth = m_angularAxisDef.GetStepWidth((int)lAxis);
				int max_winkel = (m_angularAxisDef.HalfCircle ? 180 : 360);
				rcPreviousLabel = RectangleF.Empty;
				Process = true;

				// Labels are added before the overlap check, so the label that first overlaps is
				// still in the mark list when the loop stops.
				for (int Winkel = 0; Process && (Winkel <= max_winkel); Winkel += iTickStepWidth)
				{
					// If the angular axis is a circle (not a semicircle) the last tick (360 degree) overlaps with 
					// the first (zero degree). To circumvent this the last tick is skipped.
					if (m_angularAxisDef.HalfCircle || Winkel < max_winkel)
					{
						string Str = AreaDrawInfos.FormatAngle(Winkel);

						AreaDrawInfos.AngularAxisMarkList.Add(new PriorityLabel(m_angularAxisDef.ToValue(Winkel), Str));

						PointF ptBasePoint = AreaDrawInfos.ToPoint(Winkel, AreaDrawInfos.ChartRadius + m_angularAxisDef.TickLength);
						Size szTextSize = Static.MeasureTextSize(AreaDrawInfos.FormatAngle(Winkel), TickLabelFont);

						PointF ptTextOffset = new PointF();

						// Below 90° or above 270° the text starts at the base point, exactly 90°
						// or 270° centers it, and in between it ends at the base point.
						if (Winkel < 90 || Winkel > 270)
						{
							ptTextOffset.X = ptBasePoint.X;
						}
						else if (Winkel == 90 || Winkel == 270)
						{
							ptTextOffset.X = ptBasePoint.X - szTextSize.Width / 2;
						}
						else
						{
							ptTextOffset.X = ptBasePoint.X - szTextSize.Width;
						}

						// At 0° and 180° the text is centered vertically; between them it ends at
						// the base point, and otherwise it starts there.
						if (Winkel == 0 || Winkel == 180)
						{
							ptTextOffset.Y = ptBasePoint.Y - szTextSize.Height / 2;
						}
						else if (Winkel > 0 && Winkel < 180)
						{
							ptTextOffset.Y = ptBasePoint.Y - szTextSize.Height;
						}
						else
						{
							ptTextOffset.Y = ptBasePoint.Y;
						}

						rcCurrentLabel = new RectangleF(ptTextOffset.X, ptTextOffset.Y, szTextSize.Width, szTextSize.Height);
						// Add some white-space around textbox
						rcCurrentLabel.Inflate(3, 3);

						// Each label is compared only with the one before it.
						if (!rcPreviousLabel.IsEmpty && rcPreviousLabel.IntersectsWith(rcCurrentLabel))
						{
							Process = false;
						}
						rcPreviousLabel = rcCurrentLabel;
					}
				}

				if (Process)
				{
					// Integer division picks finer steps: half if even, else a third, twice over;
					// a step of 30 gives 15 and then 5, and a step of 90 gives 45 and then 15.
					tmp = (iTickStepWidth % 2 == 0 ? iTickStepWidth / 2 : iTickStepWidth / 3);
					tmp1 = tmp % 2 == 0 ? tmp / 2 : tmp / 3;
					// For a full circle the last fine tick stops one fine step before 360 so it
					// does not repeat the tick at 0.
					int LimitWinkel = (m_angularAxisDef.HalfCircle ? 180 : 360 - tmp1);
					AreaDrawInfos.AngularAxisTickList.Clear();

					// The spacing sin(step)·r approximates the pixel gap between fine ticks; with
					// r = 30 and 5°, 0.087·30 ≈ 2.6 px, which is under 3, so the coarser step of
					// 15 is used.
					if (Math.Sin(tmp1 * Math.PI / 180) * AreaDrawInfos.ChartRadius < 3)
					{
						tmp1 = tmp;
					}

					// Tick-Liste
					for (int Winkel = 0; Winkel <= LimitWinkel; Winkel += tmp1)
					{
						PriorityLabel Tick = new PriorityLabel(m_angularAxisDef.ToValue(Winkel), "");
						// Ticks on multiples of tmp get Auto and the rest get On; DrawChart turns
						// the mode into a length through GetTickLength. With steps 15 and 5, 0,
						// 15, 30… are Auto and 5, 10, 20… are On.
						Tick.Mode = (Winkel % tmp == 0) ? Mode.Auto : Mode.On;
						AreaDrawInfos.AngularAxisTickList.Add(Tick);
					}

					break;
				}
			}
		}
		#endregion Winkel-Ticks

		// Radial labels count as horizontal when anchored left or right; Min and Max order the
		// range, so swapped Minimum and Maximum give the same ticks.
		bool bLeftRight = !((m_yAxisDef.LabelAnchors & (AnchorStyles.Left | AnchorStyles.Right)) == 0);
		AreaDrawInfos.RadiusAxisTicks = new TickLayout(bLeftRight, (int)Math.Round(AreaDrawInfos.ChartRadius),
			Math.Min(m_yAxisDef.Minimum, m_yAxisDef.Maximum), Math.Max(m_yAxisDef.Minimum, m_yAxisDef.Maximum),
			TickLabelFont, m_yAxisDef.Prefix, m_yAxisDef.Unit, m_yAxisDef.Format);
	}

	/// <summary>
	/// Painting order sets the stacking: plot fill, angle ticks and labels, title and captions, the
	/// layers with the grid inserted before GridLayer, and the outline last.
	/// </summary>
	private void DrawChart(System.Drawing.Graphics g, PlotLayout AreaDrawInfos)
	{
		#region Zeichenursprung einstellen usw...
		// The property getter is used instead of the field so that an Invalid mode is replaced
		// before drawing.
		g.SmoothingMode = PlotSmoothingMode;
		// Area in Area-Farbe füllen
		g.FillPath(new System.Drawing.SolidBrush(PlotBackColor), AreaDrawInfos.ChartGraphicPath);
		#endregion

		#region AngularAxis Calc/Paint
		// Fine ticks run outward from the rim with mode-dependent length; marks then use the full
		// tick length, and each label is drawn at the outer end with a per-angle format.
		foreach (PriorityLabel Angle in AreaDrawInfos.AngularAxisTickList)
		{
			PointF LPt1 = AreaDrawInfos.ValueToPoint(Angle.Value, AreaDrawInfos.ChartRadius);
			PointF LPt2 = AreaDrawInfos.ValueToPoint(Angle.Value, AreaDrawInfos.ChartRadius + m_angularAxisDef.GetTickLength(Angle.Mode));
			g.DrawLine(Pens.Black, LPt1, LPt2);
		}
		foreach (PriorityLabel Angle in AreaDrawInfos.AngularAxisMarkList)
		{
			PointF LPt1 = AreaDrawInfos.ValueToPoint(Angle.Value, AreaDrawInfos.ChartRadius);
			PointF LPt2 = AreaDrawInfos.ValueToPoint(Angle.Value, AreaDrawInfos.ChartRadius + m_angularAxisDef.TickLength);
			g.DrawLine(Pens.Black, LPt1, LPt2);

			g.DrawString(Angle.Label, TickLabelFont, Brushes.Black, LPt2, m_angularAxisDef.GetLabelFormat(Angle.Value));
		}
		#endregion

		#region Caption Calc/Paint
		if (Title.Length > 0)
		{
			// The title sits above the label area, pushed further up by the measured top caption
			// and its gap when a top caption exists, so the two do not collide.
			int iTitleTop = AreaDrawInfos.TickLabelAreaRect.Top - m_chartTitleGap;
			if (m_Captions[0].Length > 0)
			{
				iTitleTop -= Static.MeasureHeight(m_Captions[0], CaptionFont) + m_captionGap;
			}
			g.DrawString(Title, TitleFont, Brushes.Black, 0.5f * (AreaDrawInfos.TickLabelAreaRect.Left + AreaDrawInfos.TickLabelAreaRect.Right), (float)iTitleTop, Static.CenterFarFormat);
		}

		if (m_Captions[3].Length > 0)
		{
			// Side captions are centered on ChartCenter.Y, which for a half circle is the baseline
			// rather than the middle of the drawing.
			g.DrawString(m_Captions[3], CaptionFont, Brushes.Black, AreaDrawInfos.TickLabelAreaRect.Left - m_captionGap, AreaDrawInfos.ChartCenter.Y, Static.FarCenterFormat);
		}

		if (m_Captions[1].Length > 0)
		{
			g.DrawString(m_Captions[1], CaptionFont, Brushes.Black, AreaDrawInfos.TickLabelAreaRect.Right + m_captionGap, AreaDrawInfos.ChartCenter.Y, Static.NearCenterFormat);
		}

		if (m_Captions[0].Length > 0)
		{
			g.DrawString(m_Captions[0], CaptionFont, Brushes.Black, AreaDrawInfos.ChartCenter.X, AreaDrawInfos.TickLabelAreaRect.Top - m_captionGap, Static.CenterFarFormat);
		}

		if (m_Captions[2].Length > 0)
		{
			g.DrawString(m_Captions[2], CaptionFont, Brushes.Black, AreaDrawInfos.ChartCenter.X, AreaDrawInfos.TickLabelAreaRect.Bottom + m_captionGap, Static.CenterNearFormat);
		}
		#endregion

		#region Paint Layers (andere Gruppierung - effizienter!)
		// Layers paint in list order, so later layers cover earlier ones.
		foreach (PolarLayer d in m_layers)
		{
			// Falls dieser Layer nicht sichtbar ist: ignorieren.
			if (!d.Visible)
				continue;

			// Grid vor diesem Layer zeichnen
			if (d.Equals(GridLayer))
			{
				#region Grid AngularAxis-Lines
				if (m_angularAxisDef.ShowGrid)
				{
					using (System.Drawing.Pen p = new Pen(GridColor))
					{
						// Spokes run from the center to the rim at each chosen angle mark.
						foreach (PriorityLabel Angle in AreaDrawInfos.AngularAxisMarkList)
						{
							PointF LPt1 = AreaDrawInfos.ValueToPoint(Angle.Value, AreaDrawInfos.ChartRadius);
							g.DrawLine(p, AreaDrawInfos.ChartCenter, LPt1);
						}
					}
				}
				#endregion
				#region Grid Minor-Radiusaxis-Lines
				if (m_yAxisDef.ShowGrid)
				{
					using (Pen LPen = new Pen(GridColor))
					{
						// Circles are drawn only for radii in (0, ChartRadius], which skips the
						// center point and anything beyond the rim; a half circle draws only the
						// upper arcs.
						foreach (PriorityLabel M in AreaDrawInfos.RadiusAxisTicks.GetTicks())
						{
							float fRadius = AreaDrawInfos.ToRadius(M.Value);
							if (fRadius > 0 && fRadius <= AreaDrawInfos.ChartRadius)
							{
								g.DrawArc(LPen, AreaDrawInfos.ChartCenter.X - fRadius, AreaDrawInfos.ChartCenter.Y - fRadius, 2 * fRadius, 2 * fRadius, -180, (m_angularAxisDef.HalfCircle ? 180 : 360));
							}
						}
					}
				}
				#endregion
				#region Grid RadiusAxis-Lines

				// On a half circle the radial ticks hang below the baseline, on the right, the
				// left or both sides, as anchored.
				if (m_angularAxisDef.HalfCircle)
				{
					foreach (PriorityLabel Line in AreaDrawInfos.RadiusAxisTicks.GetAllTicks())
					{
						float LeftValue = AreaDrawInfos.ToRadius(Line.Value);
						if ((m_yAxisDef.LabelAnchors & AnchorStyles.Right) == AnchorStyles.Right)
						{
							g.DrawLine(Pens.Black, AreaDrawInfos.ChartCenter.X + LeftValue, AreaDrawInfos.ChartCenter.Y,
								AreaDrawInfos.ChartCenter.X + LeftValue, AreaDrawInfos.ChartCenter.Y +
								m_yAxisDef.GetTickLength(Line.Mode));
						}
						if ((m_yAxisDef.LabelAnchors & AnchorStyles.Left) == AnchorStyles.Left)
						{
							g.DrawLine(Pens.Black, AreaDrawInfos.ChartCenter.X - LeftValue, AreaDrawInfos.ChartCenter.Y,
								AreaDrawInfos.ChartCenter.X - LeftValue, AreaDrawInfos.ChartCenter.Y +
								m_yAxisDef.GetTickLength(Line.Mode));
						}
					}
				}


				// Keeps the zero label, which sits at the center, from being drawn once per anchor
				// direction.
				bool bZeroDrawn = false;
				foreach (PriorityLabel Markline in AreaDrawInfos.RadiusAxisTicks.GetTicks())
				{
					float LeftValue = AreaDrawInfos.ToRadius(Markline.Value);
					Rectangle rcMarkLabel = new Rectangle(0, 0, AreaDrawInfos.RadiusAxisTicks.GetLabelSize(), Static.MeasureHeight("Xq", TickLabelFont));
					// In a full circle, a label whose half-height would reach past the rim is
					// skipped; a half circle keeps all labels.
					if (m_angularAxisDef.HalfCircle || (LeftValue + rcMarkLabel.Height / 2 < AreaDrawInfos.ChartRadius))
					{
						// The label box is centered on the origin so that, after the translations
						// below, it is centered on the label position.
						rcMarkLabel.Offset(-rcMarkLabel.Width / 2, -rcMarkLabel.Height / 2);
						// Every AnchorStyles value set in LabelAnchors gets its own copy of the
						// label; None is excluded because it matches any mask.
						foreach (AnchorStyles ellStyle in Enum.GetValues(typeof (AnchorStyles)))
						{
							if (ellStyle != AnchorStyles.None && (m_yAxisDef.LabelAnchors & ellStyle) == ellStyle)
							{
								if (LeftValue > 0 || !bZeroDrawn)
								{
									if (m_angularAxisDef.HalfCircle)
									{
										if (ellStyle == AnchorStyles.Right)
										{
											if (LeftValue == 0)
											{
												bZeroDrawn = true;
											}
											g.DrawString(m_yAxisDef.Prefix + Markline.Label + m_yAxisDef.Unit, TickLabelFont, Brushes.Black, AreaDrawInfos.ChartCenter.X +
												LeftValue, AreaDrawInfos.ChartCenter.Y + m_yAxisDef.TickLength, Static.CenterNearFormat);
										}
										else if (ellStyle == AnchorStyles.Left && (!bZeroDrawn || LeftValue > 0))
										{
											if (LeftValue == 0)
											{
												bZeroDrawn = true;
											}
											g.DrawString(m_yAxisDef.Prefix + Markline.Label + m_yAxisDef.Unit, TickLabelFont, Brushes.Black, AreaDrawInfos.ChartCenter.X -
												LeftValue, AreaDrawInfos.ChartCenter.Y + m_yAxisDef.TickLength, Static.CenterNearFormat);
										}
									}
									else
									{
										if (LeftValue == 0)
										{
											bZeroDrawn = true;
										}
										// The container confines the translations to this label,
										// so the next label starts again from the untransformed
										// state.
										GraphicsContainer gcell = g.BeginContainer();
										g.TranslateTransform((int)Math.Round(AreaDrawInfos.ChartCenter.X), (int)Math.Round(AreaDrawInfos.ChartCenter.Y));

										switch (ellStyle)
										{
											case AnchorStyles.Bottom:
												g.TranslateTransform(0, LeftValue);
												break;
											case AnchorStyles.Left:
												g.TranslateTransform(-LeftValue, 0);
												break;
											case AnchorStyles.Right:
												g.TranslateTransform(LeftValue, 0);
												break;
											case AnchorStyles.Top:
												g.TranslateTransform(0, -LeftValue);
												break;
											default:
												break;
										}
										// The label box is filled with the plot color so that grid
										// circles do not run through the text.
										g.FillRectangle(new System.Drawing.SolidBrush(PlotBackColor), rcMarkLabel);
										g.DrawString(m_yAxisDef.Prefix + Markline.Label + m_yAxisDef.Unit, TickLabelFont, Brushes.Black, 00, 00, Static.CenterFormat);

										g.EndContainer(gcell);
									}
								}
							}
						}
					}
				}

				#endregion
			}// Ende Grid


			#region Paint Layers (Region kann außerdem alle andere Gruppierungen ersetzen!!!)
			// Each layer gets its own container and smoothing mode, so any transform, clip or mode
			// it sets is undone by EndContainer.
			GraphicsContainer containerLayer = g.BeginContainer();
			g.SmoothingMode = PlotSmoothingMode;
			if (d.LayerType == PolarLayerType.Plot)
			{
				// Only Plot layers are clipped to the chart outline; other layer types can draw
				// outside it.
				g.SetClip(AreaDrawInfos.ChartGraphicPath);
			}

			// Jeder Layer kümmert sich selbstständig um die Zeichnung seiner Daten.
			d.Paint(new LayerPaintArgs2(g, AreaDrawInfos));

			g.EndContainer(containerLayer);
			#endregion
		}
		#endregion

		// frame ganz oben drauf!
		g.DrawPath(Pens.Black, AreaDrawInfos.ChartGraphicPath);
	}
	#endregion

	#region Events and Methods
	private void FireChartMouseEvent(Stage aType, System.Windows.Forms.MouseEventArgs infos)
	{
		// Without a subscriber or a cached layout nothing is raised; the event carries the stage,
		// the raw arguments, the pixel point, the outline, the label area and the angle and radial
		// value from HitTest.
		if (ChartMouse != null && m_DrawInfos!=null && m_DrawInfos.ChartGraphicPath!=null)
		{
			HitResult coord = m_DrawInfos.HitTest(infos.X, infos.Y);
			ChartMouse(this, new ChartMouseEventArgs2(aType, infos, new Point(infos.X, infos.Y), m_DrawInfos.ChartGraphicPath, m_DrawInfos.TickLabelAreaRect, coord.Angle, coord.Ypos));
		}
	}


	/// <summary>
	/// Startet ein delayed Update nach EndUpdate().
	/// </summary>
	public void BeginUpdate()
	{
		// Calls nest; each one must be balanced by an EndUpdate before the layout is rebuilt
		// again.
		m_BlockUpdate++;
	}
	/// <summary>
	/// Beendet ein Update ohne Invalidate. Invalidate wird beim letzten EndUpdate() aufgerufen.
	/// </summary>
	public void EndUpdate()
	{
		// Clamped at zero so that extra EndUpdate calls cannot drive the counter negative and
		// block updates later.
		m_BlockUpdate = Math.Max(0,m_BlockUpdate-1);
        if (m_BlockUpdate == 0)
        {
            Invalidate(); // manually forces a full repaint of the control after the whole PolarChart2D is setup
        }
	}

	/// <summary>
	/// Kreiert ein Bitmap in der angegebenen Größe aus dem Chart und liefert es zurück.
	/// Über das BeforeExport-Event kann der Zeichenvorgang abgebrochen werden.
	/// </summary>
	/// <param name="width"></param>
	/// <param name="height"></param>
	/// <returns></returns>
	public System.Drawing.Bitmap RenderToBitmap(int width, int height)
	{
		// The caller owns the returned bitmap.
		Bitmap bmp = new Bitmap(width, height);
		System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
		DrawToGraphics(g, width, height);
		return bmp;
	}
	/// <summary>
	/// Zeichnet das Diagramm in den angegebenen Graphics-Kontext.
	/// </summary>
	/// <param name="g">Die Referenz des Graphics-Objektes</param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	/// <returns></returns>
	public void DrawToGraphics(System.Drawing.Graphics g, int width, int height)
	{
		// The white fill comes before BeforeExport, so a cancelled export still yields a white
		// image rather than leftover content.
		g.FillRectangle(System.Drawing.Brushes.White, 0, 0, width + 1, height + 1);

		if (BeforeExport != null)
		{
			FlagEventArgs infos = new FlagEventArgs();
			BeforeExport(this, infos);
			if (infos.Handled)
			{
				return;
			}
		}

		PlotLayout ChartPainter;
		// A fresh layout for the requested size; m_DrawInfos is left unchanged, so mouse
		// hit-testing stays tied to the on-screen chart.
		CreateDrawInfos(width, height, out ChartPainter);
		DrawChart(g, ChartPainter);
	}
	#endregion
}
