using ALSAZO.GUI;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

/// <summary>
/// Represents a legend for a ColorSpectrum. It contains the color spectrum reperesented as a color bar,
/// and also draws an axis with ticks and labels if the width or height of the control are sufficient.
/// </summary>
/// <status>beta</status>
/// <seealso cref="ColorSpectrum">ColorSpectrum</seealso>
[System.ComponentModel.DefaultEvent("PropertyChanged")]
[System.ComponentModel.DefaultProperty("ColorSpectrum")]
public class ColorSpectrumLegend : System.Windows.Forms.UserControl, System.ComponentModel.INotifyPropertyChanged
{
    #region Fields (17) 

    /// <summary>
    /// While a spectrum is assigned, its event holds a reference to this legend.
    /// </summary>
    private ColorSpectrum colorspc=null;

	[System.ComponentModel.Category("ColorSpectrumLegend")]
	[System.ComponentModel.Description("Wird bei Änderungen von Eigenschaften dieser Control ausgelöst")]
	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	private string unit="";
	/// <summary>
	/// This is the bar width in pixels, not the control width. DrawLegend's width parameter hides
	/// it, so there it is written this.width.
	/// </summary>
	private int width=8;
	/// <summary>
	/// <see cref="Alignment"/>
	/// </summary>
	private Alignment halign;
	/// <summary>
	/// Color of text and axis ticks
	/// </summary>
	private Color color;
	/// <summary>
	/// This font is used for the unit only; tick labels always use base.Font.
	/// </summary>
	private System.Drawing.Font underlyingfont=null;
	private int gap=0;


    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    #endregion Fields 

    #region Constructors (1) 

    /// <summary>
    /// Constructor for ColorSpectrumLegend
    /// </summary>
	public ColorSpectrumLegend() : base() 
	{
		// Double buffering with all painting in WM_PAINT avoids flicker. ResizeRedraw repaints
		// fully on resize because the whole layout depends on the control size.
		SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer,true);
		SetStyle(System.Windows.Forms.ControlStyles.UserPaint,true);
		SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint,true);
		SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw,true);
		color = Color.Black;
		this.UpdateStyles();

		// The font is captured once here, so the unit font starts equal to the inherited font and
		// ShouldSerializeFont reports no change.
		underlyingfont=base.Font;
		InitializeComponent();
	}

    #endregion Constructors 

    #region Properties (8) 

    /// <summary>
    /// Color of text and axis-ticks
    /// </summary>
	[System.ComponentModel.Description("Color of text and axis-ticks")]
	[System.ComponentModel.Category("ColorSpectrumLegend")]
    public Color TextColor
	{
		set
		{
			if(color!=value)
			{
				color=value;
				this.Invalidate();
				NotifyPropertyChanged("TextColor");
			}
		}
		get
		{
			return color;
		}
	}

    /// <summary>
    /// The color spectrum presented by this ColorSpectrumLegend.
    /// </summary>
	[System.ComponentModel.Description("The color spectrum presented by this ColorSpectrumLegend.")]
	[System.ComponentModel.Category("ColorSpectrumLegend")]
	[System.ComponentModel.DefaultValue(null)]
	public ColorSpectrum ColorSpectrum
	{
		set
		{
			// This is a reference comparison, so reassigning the same spectrum neither
			// resubscribes nor repaints.
			if(!object.ReferenceEquals(colorspc,value))
			{
				if(colorspc!=null)
				{
					// The old handler is detached first so the replaced spectrum no longer
					// triggers repaints here.
					colorspc.PropertyChanged-=new PropertyChangedEventHandler(ColorSpectrumPropertyChanged);
				}
				colorspc=value;
				if(colorspc!=null)
				{
					colorspc.PropertyChanged+=new PropertyChangedEventHandler(ColorSpectrumPropertyChanged);
				}
				this.Invalidate();
				NotifyPropertyChanged("ColorSpectrum");
			}
		}
		get
		{
			return colorspc;
		}
	}

    /// <summary>
    /// Any change repaints, whatever its name, because painting reads every value afresh.
    /// </summary>
    private void ColorSpectrumPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        this.Invalidate();
    }


    /// <summary>
    /// Optional unit, displayed below the colorbar.
    /// </summary>
    [System.ComponentModel.Category("ColorSpectrumLegend")]
	[System.ComponentModel.DefaultValue("")]
	[System.ComponentModel.Description("Optional unit, displayed below the colorbar.")]
	public string Unit
	{
		set
		{
			if(unit!=value)
			{
				this.unit=value;
				this.Invalidate();
				NotifyPropertyChanged("Unit");
			}
		}
		get
		{
			return unit;
		}
	}

    /// <summary>
    /// Horizontal alignment of the legend within the available area.
    /// <see cref="Alignment"/>
    /// </summary>
	[System.ComponentModel.DefaultValue(Alignment.Start)]
	[System.ComponentModel.Description("Horizontal alignment of the legend within the available area.")]
	[System.ComponentModel.Category("ColorSpectrumLegend")]
    public Alignment Alignment
	{
		set
		{
			if(halign!=value)
			{
				halign=value;
				this.Invalidate();
				NotifyPropertyChanged("Alignment");
			}
		}
		get
		{
			return halign;
		}
	}

    /// <summary>
    /// The font for the unit.
    /// </summary>
	[System.ComponentModel.Description("The font for the unit.")]
	[System.ComponentModel.Category("ColorSpectrumLegend")]
	public new Font Font
	{
		get{
			if(underlyingfont!=null) return underlyingfont;
			return base.Font;
		}
		set
		{
			if(!object.ReferenceEquals(underlyingfont,value))
			{
				underlyingfont=value;
				// Only the unit uses this font, so without a unit there is nothing to redraw. The
				// event name is FontUnit, not Font.
				if(Unit.Length>0) this.Invalidate();
				NotifyPropertyChanged("FontUnit");
			}
		}
	}

    /// <summary>
    /// The designer finds this by name, together with ResetFont. The font is written to designer
    /// code only when it differs from the inherited one.
    /// </summary>
    private bool ShouldSerializeFont()
	{
		return !(underlyingfont==base.Font);
	}

    private void ResetFont()
	{
		this.Font=base.Font;
	}

    /// <summary>
    /// Pixel-width of the color bar
    /// </summary>
	[System.ComponentModel.DefaultValue(8)]
	[System.ComponentModel.Description("Pixel-width of the color bar")]
	[System.ComponentModel.Category("ColorSpectrumLegend")]
	public int ColorBarWidth
	{
		get{return width;}
		set
		{
			if(width!=value)
			{
				width=value;
				this.Invalidate();
				NotifyPropertyChanged("ColorBarWidth");
			}
		}
	}

    /// <summary>
    /// Minimum number of pixels between two labels. If <=0, the number is automatically determined.
    /// </summary>
    [System.ComponentModel.Category("ColorSpectrumLegend")]
	[System.ComponentModel.DefaultValue(0)]
	[System.ComponentModel.Description("Minimum number of pixels between two labels. If <=0, the number is automatically determined.")]
	public int MinLabelGap
	{
		set
		{
			if(gap!=value)
			{
				gap=value;
				this.Invalidate();
				NotifyPropertyChanged("MinLabelGap");
			}
		}
		get
		{
			return gap;
		}
	}

    #endregion Properties 

    #region Methods (5) 

    // Public Methods (1) 

    /// <summary>
    /// Plots the color legend into a Graphics context
    /// </summary>
    /// <param name="g">The Graphics context</param>
    /// <param name="width">The width of a square</param>
    /// <param name="height">The height of a square</param>
	public void DrawLegend(Graphics g, int width, int height)
	{
		// Precondition: ColorSpectrum is set and its MinValue is below MaxValue. Otherwise
		// GetColor throws while painting.
		int dateUnitHeight=ALSAZO.GUI.Static.MeasureHeight(Unit,Font);
		int yLabelHeight=ALSAZO.GUI.Static.MeasureHeight("x",base.Font);
		// The bar gets the height minus the unit line, one label line and the vertical padding.
		// Example: height 200, unit 15, label 13 and no padding give 172, so the bar spans y 6 to
		// 178.
		int totalAxisHeight=height-dateUnitHeight-yLabelHeight-Padding.Vertical;
		// Labels show the values shifted by Offset. A range of 0..100 with Offset 20 is labelled
		// -20..80.
		TickLayout caxis=new TickLayout(false,totalAxisHeight,ColorSpectrum.MinValue-ColorSpectrum.Offset,ColorSpectrum.MaxValue-ColorSpectrum.Offset,
			base.Font,"","","");
		// A positive MinLabelGap wins. Otherwise controls under 200 pixels high use 2, and taller
		// ones leave minGap as TickLayout set it. The height is taken from ClientSize, not from
		// the height argument.
		if(MinLabelGap>0) caxis.minGap = MinLabelGap;
		else
		{
			if(ClientSize.Height<200) caxis.minGap=2;
		}
		// This is the label width plus the 4-pixel tick plus the bar. The ticks and labels drawn
		// below use the same 4 pixels.
		int maxCAxisLabelWidth=caxis.GetLabelSize() + 4+ this.width;
		int xoff=0;
		// Without spare room xoff stays 0, and the bar sits at the right edge inside the padding.
		if(width-Padding.Horizontal-maxCAxisLabelWidth>0)
		{
			switch(this.halign)
			{
				case Alignment.Start:
					xoff=width-Padding.Horizontal-maxCAxisLabelWidth;
					break;
				case Alignment.End:
					xoff=3;
					break;
				case Alignment.Center:
					xoff=(int)Math.Round(0.5f*(width-Padding.Horizontal-maxCAxisLabelWidth)) + 1;
					break;
			}
		}
		Brush pfg=new SolidBrush(this.color);
		Pen pfgp=new Pen(this.color);
		// A larger xoff moves the bar to the left. Half a label line sits above the bar so that
		// the top label is not clipped.
		Rectangle r=new Rectangle(width-this.width-Padding.Horizontal-xoff,Padding.Top+yLabelHeight/2,this.width,totalAxisHeight);
		// An angle of -90 runs the gradient from bottom to top, so MinValue sits at the bottom, as
		// in ColoredValueToYPixel. The next line replaces these two end colors with the full
		// blend.
		LinearGradientBrush lbrush=new LinearGradientBrush(r,
			ColorSpectrum.GetColor(ColorSpectrum.MinValue),
			ColorSpectrum.GetColor(ColorSpectrum.MaxValue),-90);
		// GDI+ accepts the blend only if its positions start at 0 and end at 1.
		lbrush.InterpolationColors=ColorSpectrum.Blend;
		g.FillRectangle(lbrush,r);
		g.DrawRectangle(pfgp,r);
		if(Unit!="")
		{
			// The unit is anchored at the bar's right edge and the bottom padding line.
			g.DrawString(this.Unit,this.Font,pfg,r.Right+1,height-Padding.Bottom,ALSAZO.GUI.Static.FarFarFormat);
		}
		PriorityLabel[] ac=caxis.GetTicks();
		int x=r.Left;
		for(int i=0; i<ac.Length; i++)
		{
			// Tick values are in shifted units; ColoredValueToYPixel adds Offset back.
			int y=ColoredValueToYPixel(ac[i].Value,r);

			// Ticks are 4 pixels long and point left from the bar. The label is anchored at the
			// tick's outer end.
			g.DrawLine(pfgp,x,y,x-4,y);
			g.DrawString(ac[i].Label,base.Font,pfg,x-4,y,Static.FarCenterFormat);
		}
		lbrush.Dispose();
		pfgp.Dispose();
		pfg.Dispose();
	}

    #region Coordinate calculation (1) 

    private int ColoredValueToYPixel(float value, Rectangle pixelRect)
	{
		// Screen y grows downward, hence the subtraction from Bottom. Example: range 0..100 with
		// Offset 20 maps tick 30 to spectrum value 50, which sits half the bar height above
		// Bottom.
		return pixelRect.Bottom-(int)Math.Round(pixelRect.Height*(value+ColorSpectrum.Offset-ColorSpectrum.MinValue)/(ColorSpectrum.MaxValue-ColorSpectrum.MinValue));
	}

    #endregion Coordinate calculation 

    #region Event handling (2) 

    /// <summary>
    /// This event handler prints the legend to a this Graphics object.
    /// </summary>
    /// <param name="pe">The paint event arguments object</param>
	protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
    {
        base.OnPaint(pe);
        if (colorspc != null)
        {
            if (!DisplayRectangle.IsEmpty)
            {
                // AutoScrollPosition is negative when the control is scrolled, so the legend moves
                // with the scroll offset.
                pe.Graphics.TranslateTransform(
                    AutoScrollPosition.X,
                    AutoScrollPosition.Y);
                DrawLegend(pe.Graphics, Width, Height);
            }
        }
    }

    #endregion Event handling 

    #region Notifications (1) 

    /// <summary>
    /// Notify all subscribers of the PropertyChanged event, that the given property has changed
    /// </summary>
    /// <param name="propName">The property which has changed</param>
    private void NotifyPropertyChanged(string propName)
	{
		if(PropertyChanged!=null)
		{
			PropertyChanged(this,new PropertyChangedEventArgs(propName));
		}
	}

    #endregion Notifications 

    #region Basic functions for ctor, etc. (2) 

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
	{
		if( disposing && components != null) components.Dispose();
		base.Dispose(disposing);
	}

    private void InitializeComponent()
	{
		// 
		// ColorSpectrumLegend
		// 
		components = new System.ComponentModel.Container();
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	}

    #endregion Basic functions for ctor, etc. 

    #endregion Methods 
}

    #region Axis type converters (3) 

    /// <summary>
    /// PolarAxisConverter converts an instance of the AngleAxisDefinition class to other types
    /// </summary>
    public class PolarAxisConverter : ExpandableObjectConverter
{
	/// <summary>
	/// Tests for conversion possibilities
	/// </summary>
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
	{
		if (sourceType == typeof(string)) return true;
		return base.CanConvertFrom(context, sourceType);
	}
	
    /// <summary>
    /// Helper function that extracts a string and a direction string from a string delimited by ": "
    /// The format is "NAME: STRING"
    /// </summary>
    /// <param name="v">The string in "Name: Value" format that will be parsed</param>
    /// <param name="name">First item, name part of the pair</param>
    /// <param name="str">Second item, value part of the pair</param>
    /// <returns></returns>
	protected bool TrySplitPolarPair(string v,out string name,out string str)
	{
		// Returns false for text without a colon. Otherwise splits at the first ": " into at most
		// two parts; the name is trimmed and the value is not. "A: b: c" gives "A" and "b: c".
		name = "";
		str="";
		if(!v.Contains(":")) return false;
		string[] vs = v.Split(new string[] { ": " },2,StringSplitOptions.RemoveEmptyEntries);
		name=vs[0].Trim();
		str=vs[1];
		return true;
	}
	

    /// <summary>
    /// Converts the given string to this type.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <returns></returns>
	public override object ConvertFrom(ITypeDescriptorContext context, 
		System.Globalization.CultureInfo culture, object value) 
	{
		if (value is string) 
		{
			try 
			{
				string s = (string) value;
				// Empty text yields the default axis: Right, counter-clockwise.
				if(s=="") return new AngleAxisDefinition(GeoOrientation.Right, PolarDirection.CounterClockWise);
				// The expected text is "orientation; direction", for example "Right;
				// CounterClockWise". Empty fields are dropped and only the first two are read.
				string[] substrings = ((string)value).Split(new string[] { ";" },StringSplitOptions.RemoveEmptyEntries);
				substrings[0]=substrings[0].Trim();
				substrings[1]=substrings[1].Trim();
				// Enum.Parse with two arguments is case-sensitive, so names must match exactly.
				GeoOrientation initalPosition = (GeoOrientation) GeoOrientation.Parse(typeof(GeoOrientation), substrings[0]);
				PolarDirection direction = (PolarDirection) PolarDirection.Parse(typeof(PolarDirection),substrings[1]);
				return new AngleAxisDefinition(initalPosition,direction);
			} 
			catch(Exception ex)
			{
				// Every parse failure reaches the designer as an ArgumentException carrying the
				// inner message and stack trace.
				throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
			}
		} 
		
		// in base-case, we simply apply the default
		return base.ConvertFrom(context, culture, value);
	}

    /// <summary>
    /// Tests, if the type can be converted to the given destinationType
    /// </summary>
    /// <param name="context"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
	{
		if (destinationType == typeof(string)) return true;
		if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) return true;
		return base.CanConvertTo(context, destinationType);
	}

    /// <summary>
    /// Converts the given value to the given type
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
	public override object ConvertTo(ITypeDescriptorContext context, 
		System.Globalization.CultureInfo culture, object value,Type destinationType) 
	{
		try
		{
			if (value is AngleAxisDefinition) 
			{
				AngleAxisDefinition v = (AngleAxisDefinition)value;
				if (destinationType == typeof(string))
				{
					return v.ToString();
				}
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{			
					object[] argumentvalues={};
					Type[] argumenttypes={};
					System.Reflection.ConstructorInfo constructor=typeof(AngleAxisDefinition).GetConstructor(argumenttypes);
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(constructor,argumentvalues);
				}

			}
		return base.ConvertTo(context, culture, value, destinationType);
		}
		catch(Exception ex)
		{
			throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
		}
	}
	
    /// <summary>
    /// Tests whether it is possible to create a new instance of this type from its own component properties
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) 
	{
		// Returning true makes the property grid rebuild the value through CreateInstance whenever
		// a sub-property is edited.
		return true;
	}

    /// <summary>
    /// Creates a new instance of this type.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="propertyValues"></param>
    /// <returns></returns>
	public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
	{
		try
		{	
			// Every key must be present and hold exactly the type it is cast to. A missing
			// value-type entry or a wrong type ends in the ArgumentException below.
			return new AngleAxisDefinition((GeoOrientation)propertyValues["Origin"],
				(PolarDirection)propertyValues["Direction"],
				(AngleMarks)propertyValues["AllowedChartIntervals"],(bool)propertyValues["IsSemicircle"],
				(bool)propertyValues["ShowNegativeAngles"],(string)propertyValues["Suffix"],
				(string)propertyValues["Prefix"],(string)propertyValues["ReferenceLabel"], 
				(int)propertyValues["MajorTickLength"],(int)propertyValues["MediumTickLength"],(int)propertyValues["MinorTickLength"],		
				(bool)propertyValues["GridVisible"]);
		}
		catch(Exception ex)
		{
			throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
		}
	}
}

    /// <summary>
    /// LinearAxisConverter converts an instance of the Axis class to other types
    /// </summary>
    public class LinearAxisConverter : ExpandableObjectConverter
{
    /// <summary>
    /// indicates that string conversion is supported
    /// </summary>
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
	{
		if (sourceType == typeof(string)) return true;
		return base.CanConvertFrom(context, sourceType);
	}
	
    /// <summary>
    /// helper function to extract a Name and a value from a string of the format NAME: VALUE
    /// </summary>
    /// <param name="v">The string that should be parsed</param>
    /// <param name="name">First item, the name part</param>
    /// <param name="str">second item, the value part</param>
    /// <returns></returns>
	protected bool TrySplitLinearPair(string v,out string name,out string str)
	{
		name = "";
		str="";
		if(!v.Contains(":")) return false;
		// Same split rule as TrySplitPolarPair.
		string[] vs = v.Split(new string[] { ": " },2,StringSplitOptions.RemoveEmptyEntries);
		name=vs[0].Trim();
		str=vs[1];
		return true;
	}
	
    /// <summary>
    /// Converts the given string to this type.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <returns></returns>
	public override object ConvertFrom(ITypeDescriptorContext context, 
		System.Globalization.CultureInfo culture, object value) 
	{
		if (value is string) 
		{
			try 
			{
				string s = (string) value;
				// Empty text yields an axis from 0 to 10.
				if(s=="") return new Axis(0,10);
				string[] substrings = ((string)value).Split(new string[] { ";" },StringSplitOptions.RemoveEmptyEntries);
				substrings[0]=substrings[0].Trim();
				substrings[1]=substrings[1].Trim();
				// The one-argument Parse uses the current thread culture for the decimal
				// separator, not the culture argument. "0; 10" gives 0 and 10.
				float centerValue= float.Parse(substrings[0]);
				float outerValue= float.Parse(substrings[1]);
				return new Axis(centerValue,outerValue);
			} 
			catch(Exception ex)
			{
				throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
			}
		} 
		
		// in base-case, we simply apply the default
		return base.ConvertFrom(context, culture, value);
	}

    /// <summary>
    /// Checks whether this type can be converted to the given destination type
    /// </summary>
    /// <param name="context"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
	{
		if (destinationType == typeof(string)) return true;
		if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) return true;
		return base.CanConvertTo(context, destinationType);
	}

    /// <summary>
    /// Converts the value to the given destinationType
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
	public override object ConvertTo(ITypeDescriptorContext context, 
		System.Globalization.CultureInfo culture, object value,Type destinationType) 
	{
		try
		{
			if (value is Axis) 
			{
				Axis v = (Axis)value;
				if (destinationType == typeof(string))
				{
					return v.ToString();
				}
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{			
					object[] argumentvalues={};
					Type[] argumenttypes={};
					System.Reflection.ConstructorInfo constructor=typeof(Axis).GetConstructor(argumenttypes);
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(constructor,argumentvalues);
				}

			}
		return base.ConvertTo(context, culture, value, destinationType);
		}
		catch(Exception ex)
		{
			throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
		}
	}
	
    /// <summary>
    /// Checks whether it is possible to create an instance from this type
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) 
	{
		return true;
	}

    /// <summary>
    /// Creates an instance from this type
    /// </summary>
    /// <param name="context"></param>
    /// <param name="propertyValues"></param>
    /// <returns></returns>
	public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
	{
		try
		{	
			// Keys are read by these exact names, with the same presence and type rule as in the
			// polar converter.
			return new Axis(
				(float)propertyValues["MinValue"],(float)propertyValues["MaxValue"],
				(string)propertyValues["Caption"],(string)propertyValues["Prefix"],
				(string)propertyValues["Suffix"],(Color)propertyValues["CaptionColor"],
				(Priority)propertyValues["Enlarge"], 
				(string)propertyValues["ReferenceLabel"], 
				(int)propertyValues["MajorTickLength"],(int)propertyValues["MediumTickLength"],(int)propertyValues["MinorTickLength"],		
				(bool)propertyValues["GridVisible"]);
		}
		catch(Exception ex)
		{
			throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
		}
	}
}

    /// <summary>
    /// RadialAxisConverter converts an instance of the RadialAxis class to other types
    /// </summary>
    public class RadialAxisConverter : ExpandableObjectConverter
{
    /// <summary>
    /// indicates that string conversion is supported
    /// </summary>
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
	{
		if (sourceType == typeof(string)) return true;
		return base.CanConvertFrom(context, sourceType);
	}
	
    /// <summary>
    /// helper function to extract a Name and a value from a string of the format NAME: VALUE
    /// </summary>
    /// <param name="v">The string that should be parsed</param>
    /// <param name="name">First item, the name part</param>
    /// <param name="str">second item, the value part</param>
    /// <returns></returns>
	protected bool TrySplitRadialPair(string v,out string name,out string str)
	{
		name = "";
		str="";
		if(!v.Contains(":")) return false;
		string[] vs = v.Split(new string[] { ": " },2,StringSplitOptions.RemoveEmptyEntries);
		name=vs[0].Trim();
		str=vs[1];
		return true;
	}
	
    /// <summary>
    /// Converts the given string to this type.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <returns></returns>
	public override object ConvertFrom(ITypeDescriptorContext context, 
		System.Globalization.CultureInfo culture, object value) 
	{
		if (value is string) 
		{
			try 
			{
				string s = (string) value;
				// Both the empty default and parsed axes place their labels left and right.
				if(s=="") return new RadialAxis(0,10,System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right);
				string[] substrings = ((string)value).Split(new string[] { ";" },StringSplitOptions.RemoveEmptyEntries);
				substrings[0]=substrings[0].Trim();
				substrings[1]=substrings[1].Trim();
				// Same culture rule as in LinearAxisConverter, so reading "2.5; 10" depends on the
				// current decimal separator.
				float centerValue= float.Parse(substrings[0]);
				float outerValue= float.Parse(substrings[1]);
				return new RadialAxis(centerValue,outerValue,System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right);
			} 
			catch(Exception ex)
			{
				throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
			}
		} 
		
		// in base-case, we simply apply the default
		return base.ConvertFrom(context, culture, value);
	}

    /// <summary>
    /// Checks whether this type can be converted to the given destination type
    /// </summary>
    /// <param name="context"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
	{
		if (destinationType == typeof(string)) return true;
		if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) return true;
		return base.CanConvertTo(context, destinationType);
	}

    /// <summary>
    /// Converts the value to the given destinationType
    /// </summary>
    /// <param name="context"></param>
    /// <param name="culture"></param>
    /// <param name="value"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
	public override object ConvertTo(ITypeDescriptorContext context, 
		System.Globalization.CultureInfo culture, object value,Type destinationType) 
	{
		try
		{
			if (value is RadialAxis) 
			{
				RadialAxis v = (RadialAxis)value;
				if (destinationType == typeof(string))
				{
					return v.ToString();
				}
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{			
					object[] argumentvalues={};
					Type[] argumenttypes={};
					System.Reflection.ConstructorInfo constructor=typeof(RadialAxis).GetConstructor(argumenttypes);
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(constructor,argumentvalues);
				}

			}
		return base.ConvertTo(context, culture, value, destinationType);
		}
		catch(Exception ex)
		{
			throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
		}
	}
	
    /// <summary>
    /// Checks whether it is possible to create an instance from this type
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) 
	{
		return true;
	}

    /// <summary>
    /// Creates an instance from this type
    /// </summary>
    /// <param name="context"></param>
    /// <param name="propertyValues"></param>
    /// <returns></returns>
	public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
	{
		try
		{	
			// Same key rule: each entry must exist with the exact cast type.
			return new RadialAxis(
				(float)propertyValues["CenterValue"],(float)propertyValues["OuterValue"],
				(System.Windows.Forms.AnchorStyles)propertyValues["LabelPositions"],
				(string)propertyValues["Suffix"],(string)propertyValues["Prefix"],
				(string)propertyValues["ReferenceLabel"], 
				(int)propertyValues["MajorTickLength"],(int)propertyValues["MediumTickLength"],(int)propertyValues["MinorTickLength"],		
				(bool)propertyValues["GridVisible"]);
		}
		catch(Exception ex)
		{
			throw new ArgumentException("The arguments were not valid: " + ex.Message + ex.StackTrace);
		}
	}
}

    #endregion Axis type converters 
