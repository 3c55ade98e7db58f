using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The ColorSpectrum class contains a set of standard colors for representing a
/// color spectrum.
/// Instances of this class can be bound as a datasource to
/// <see cref="ColorSpectrumLegend" />
/// </summary>
/// <status>beta</status>
/// <design>robust</design>
[System.ComponentModel.DefaultProperty("MaxValue")]
[System.ComponentModel.DefaultEvent("PropertyChanged")]
public class ColorSpectrum : System.ComponentModel.Component, System.ComponentModel.INotifyPropertyChanged
{
    #region Fields (4) 

    // The standard color spectrum
    /// <summary>
    /// Default positions of the colors
    /// </summary>
	public static float[] StandardColorPositions = {0f,0.2f,0.4f,0.6f,0.8f,1f};
    /// <summary>
    /// Default color scheme for the color spectrum
    /// </summary>
	public static System.Drawing.Color[] DefaultColors = {Color.FromArgb(0,0,128),Color.FromArgb(0,0,255),Color.FromArgb(0,255,255),
		Color.FromArgb(255,255,0),Color.FromArgb(255,0,0),Color.FromArgb(128,0,0)};

    /// <summary>
    /// Default color for areas outside the possible value range
    /// </summary>
	public static Color DefaultInvalidColor = Color.FromArgb(33,255,33);

	/// <summary>
	/// Changed through ColorsInverted. ResetColors and Blend clear it because the blend they
	/// install counts as not inverted.
	/// </summary>
	private bool inverted=false;
	private ColorBlend colorblend=null;
	private float minValue=0;
	private float maxValue=100;
	private float offset=0;
	public object Tag;

	/// <summary>
	/// Occurs when the value of a property of this component is changed.
	/// </summary>
	[System.ComponentModel.Description("Informiert über Änderungen an den Properties dieser Klasse")]
	[System.ComponentModel.Category("ColorSpectrum")]
	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    #endregion Fields 

    #region Constructors (2) 

    /// <summary>
    /// Constructor for ColorSpectrum
    /// </summary>
	public ColorSpectrum() 
	{			
		// This runs before any handler can subscribe, so the notification raised inside
		// ResetColors reaches nobody.
		this.ResetColors(false);
		this.InitializeComponent();
	}

    /// <summary>
    /// Constructor for ColorSpectrum including a container
    /// </summary>
    /// <param name="container">a component container</param>
	public ColorSpectrum(System.ComponentModel.IContainer container) : this()
	{
		container.Add(this);
		this.InitializeComponent();
		
	}

    #endregion Constructors 

    #region Methods (48) 

    // Behaviors (11) 

    /// <summary>
    /// Reset the colors to their default values
    /// </summary>
    /// <param name="withoutEndColor">If set, this ColorSpectrum leaves out the first and the
    /// last color of the DefaultColors list</param>
	public void ResetColors(bool withoutEndColor)
	{
		if(withoutEndColor)
		{
			this.colorblend=new ColorBlend(ColorSpectrum.StandardColorPositions.Length-2);
			for(int i=0; i<ColorSpectrum.StandardColorPositions.Length-2; i++)
			{
				// Spreads the remaining entries evenly. With six standard positions, i/3 gives 0,
				// 1/3, 2/3 and 1.
				this.colorblend.Positions[i]=i*1f/(ColorSpectrum.StandardColorPositions.Length-3);
				// DefaultColors[0] is skipped, so entry i takes the color one further along.
				this.colorblend.Colors[i]=ColorSpectrum.DefaultColors[i+1];
			}
		}
		else
		{
			this.colorblend=new ColorBlend(ColorSpectrum.StandardColorPositions.Length);
			// The blend holds the static arrays themselves, not copies. Writing into its Positions
			// or Colors would change the defaults for every instance.
			this.colorblend.Positions=ColorSpectrum.StandardColorPositions;
			this.colorblend.Colors=ColorSpectrum.DefaultColors;
		}
		
		this.inverted=false;
		// The name raised is not a property name. ColorSpectrumLegend repaints whatever the name
		// is.
		this.OnPropertyChanged("ResetToDefaultColors");
	}

    /// <summary>
    /// Invert values of this color spectrum.
    /// </summary>
    /// <remarks>After calling this function again, the colors will be restored.</remarks>
	public bool ColorsInverted
	{
		get
		{return this.inverted;}

		set
		{
			if(this.inverted != value)
			{
				this.inverted=value;
				// Positions are kept and only the color order is reversed, so toggling twice
				// restores the original order. With the standard blend, the last default color
				// moves to position 0.
				ColorBlend swap=new ColorBlend(this.colorblend.Colors.Length);
				for(int i=this.colorblend.Colors.Length-1; i>=0;i--)
				{
					swap.Positions[i]=this.colorblend.Positions[i];
					swap.Colors[this.colorblend.Colors.Length-i-1]=this.colorblend.Colors[i];
				}
				this.colorblend=swap;
				this.OnPropertyChanged("ColorsInverted");
			}
		}
	}
	
    /// <summary>
    /// Copy the content of this color spectrum to another
    /// </summary>
    /// <param name="dest">The destination color spectrum</param>
	public void CopyTo(ColorSpectrum dest)
	{
		// Fields are written directly, so dest raises PropertyChanged only through the Offset
		// setter. The flag is copied as is because the copied colors already carry this order.
		dest.minValue=minValue;dest.maxValue=maxValue;dest.Tag=Tag;dest.Offset=offset;dest.inverted=ColorsInverted;
		dest.colorblend.Colors = this.colorblend.Colors;
		dest.colorblend.Positions = this.colorblend.Positions;
	}

    /// <summary>
    /// The minimum real value to be displayed in this color spectrum.
    /// </summary>
	[System.ComponentModel.Description("Minimum value in real units represented by this ColorSpectrum. Must be smaller than MaxValue.")]
	[System.ComponentModel.DefaultValue((float)(0))]
	[System.ComponentModel.Category("ColorSpectrum")]
	public float MinValue
	{
		set
		{
			if(this.minValue!=value)
			{
				this.minValue=value;
				OnPropertyChanged("MinValue");
			}
		}
		get
		{
			return minValue;
		}
	}

    /// <summary>
    /// Offset, that is substracted from the values when showing a ColorLegend.
    /// Internally not used in ColorSpectrum.
    /// </summary>
    [System.ComponentModel.DefaultValue((float)(0))]
	[System.ComponentModel.Category("ColorSpectrum")]
	[System.ComponentModel.Description("Offset, that is substracted from the values when showing a ColorLegend. Internally not used in ColorSpectrum.")]
	public float Offset
	{
		set
		{
			if(this.offset != value)
			{
				this.offset = value;
				OnPropertyChanged("Offset");
			}
		}
		get{return this.offset;}
	}

    /// <summary>
    /// Maximum value in real units represented by this ColorSpectrum.
    /// </summary>
	[System.ComponentModel.DefaultValue((float)(100))]
	[System.ComponentModel.Description("Maximum value in real units represented by this ColorSpectrum. Must be larger than MinValue")]
	[System.ComponentModel.Category("ColorSpectrum")]
	public float MaxValue
	{
		set
		{
			if(this.maxValue != value)
			{
				this.maxValue=value;
				OnPropertyChanged("MaxValue");
			}
		}
		get{return maxValue;}
	}

    /// <summary>
    /// Sets both <see cref="MinValue"/> and <see cref="MaxValue"/> of this color spectrum
    /// </summary>
    /// <param name="minValue">First argument of this function is minimum value</param>
    /// <param name="maxValue">Second argument of this function is maximum value</param>
	public void SetRange(float minValue, float maxValue)
	{
		// A single notification named MinMaxValue covers both bounds. No ordering check happens
		// here; GetRgbComponents enforces MinValue < MaxValue.
		if(this.minValue != minValue || this.maxValue != maxValue)
		{
			this.minValue=minValue;
			this.maxValue=maxValue;
			OnPropertyChanged("MinMaxValue");
		}
	}

    /// <summary>
    /// The system.Drawing ColorBlend item for this color spectrum
    /// </summary>
	[System.ComponentModel.Browsable(false)]
	public System.Drawing.Drawing2D.ColorBlend Blend
	{
		set
		{
			// Only a different instance counts as a change, so editing the arrays of the current
			// blend raises nothing.
			if(!object.ReferenceEquals(colorblend,value))
			{
				this.colorblend=value;
				this.inverted=false;
				OnPropertyChanged("ColorBlend");
			}
		}
		get
		{return this.colorblend;}
	}

    // Interpretation of numbers (3) 

    /// <summary>
    /// Converts the given number into an int[] array. If no color exists for a given value,
    /// the color of the nearest border (minValue or maxValue) is assumed.
    /// </summary>
    /// <param name="value">The number to be converted</param>
    /// <returns>An int[3] array containing the RGB definition of the number</returns>
	public int[] GetRgbComponents(float value)
	{
		// Equal bounds are rejected too, because they would make the divisor below zero.
		if(MinValue >= MaxValue) throw new ArgumentException("ColorSpectrum.MinValue must be smaller than ColorSpectrum.MaxValue");
		// Example: range 0..100 and value 30 give pos 0.3, which lies between the standard
		// positions 0.2 and 0.4.
		float pos=(value-MinValue)/(MaxValue-MinValue);
		
		//Check boundariy conditions first
	    if(pos >= 1 || float.IsNaN(pos) || float.IsPositiveInfinity(pos)) 
	    {
			// A NaN value lands here and takes the last color, the same as values at or above
			// MaxValue.
			Color c=colorblend.Colors[colorblend.Colors.Length-1];
			return new int[3] {c.R,c.G,c.B};
	    }
		if(pos <= 0 || float.IsNegativeInfinity(pos))
		{
			Color c=colorblend.Colors[0];
			return new int[3] {c.R,c.G,c.B};
		}
		
		/* Here we know we have to interpolate, as we are inside ColorSpectrum area */
		//Determine interpolation borders
		float posMin=0,posMax=1;
		Color colMin=colorblend.Colors[0];
		Color colMax=colorblend.Colors[ colorblend.Colors.Length-1]; 
		// The first position at or above pos becomes the upper bound, and every position before it
		// the lower one. Here posMin < pos <= posMax always holds, so the divisor of relPos is
		// positive.
		for(int i=0; i<colorblend.Positions.Length; i++)
		{
			if(colorblend.Positions[i]>=pos)
			{
				posMax=colorblend.Positions[i];
				colMax=colorblend.Colors[i];
				break;
			}
			else
			{
				posMin=colorblend.Positions[i];
				colMin=colorblend.Colors[i];
			}
		}
		//Take first color, if color is empty
		if(colMin.IsEmpty) colMin = colorblend.Colors[0];
		// An Empty upper color falls back to the lower one, which gives a flat stretch.
		if(colMax.IsEmpty) colMax = colMin;
		//Relative Value of pos between posMin and posMax
		float relPos=(pos-posMin)/(posMax-posMin);
		
		/* Linear interpolartion between the two colors */
		int intMin = colMin.ToArgb() & 0xFFFFFF;
		// 8<<1 is 16, the shift that takes red out of the 0xRRGGBB value left after masking off
		// alpha.
		int intMinR = (intMin>>(8<<1)) & 255;
		int intMinG = (intMin>>8) & 255;
		int intMinB = intMin & 255;
		int intMax = colMax.ToArgb() & 0xFFFFFF;
		int intMaxR = (intMax>>(8<<1)) & 255;
		int intMaxG = (intMax>>8) & 255;
		int intMaxB = intMax & 255;						
		// Continuing the example: relPos 0.5 between (0,0,255) and (0,255,255) gives green
		// 0+floor(127.5)=127, so the result is (0,127,255). Floor rounds toward the lower number,
		// also when a channel falls between the two colors.
		int byteR=intMinR+(int)Math.Floor((intMaxR-intMinR)*relPos);
		int byteG=intMinG+(int)Math.Floor((intMaxG-intMinG)*relPos);
		int byteB=intMinB+(int)Math.Floor((intMaxB-intMinB)*relPos);
		try
		{
			return new int[3] {byteR,byteG,byteB}; //Standard conversion
		}
		catch
		{
			int byteRm = Math.Abs(byteR%0x100); 
			int byteGm = Math.Abs(byteG%0x100); 
			int byteBm = Math.Abs(byteB%0x100); 				
			return new int[3] {byteRm,byteGm,byteBm};
		}			
	}

    /// <summary>
    /// Converts the given number into a uint. If no color exists for a given value,
    /// the color of the nearest border (minValue or maxValue) is assumed
    /// </summary>
    /// <param name="value">The number to be converted</param>
    /// <returns>A uint containing the RGB definition of the number</returns>
	public UInt32 GetColorValue(float value)
	{
		int[] bytes= GetRgbComponents(value);
		// Packs the color as 0xRRGGBB without alpha. For example, (0,127,255) gives 32767.
		return (UInt32)bytes[0]*65536 + (UInt32)bytes[1]*256 + (UInt32)bytes[2];
	}

    /// <summary>
    /// Converts the given number into a System.Drawing.Color item. If no color exists for a given value,
    /// the color of the nearest border (minValue or maxValue) is assumed
    /// </summary>
    /// <param name="value">The number to be converted</param>
    /// <returns>A System.Drawing.Color item containing the RGB definition of the number</returns>
	public Color GetColor(float value)
	{
		int[] bytes= GetRgbComponents(value);
		// The three-argument overload makes the color fully opaque.
		return Color.FromArgb(bytes[0],bytes[1],bytes[2]);
	}

    // Notifications (2) 

    /// <summary>
    /// Notifies all subscribers of the PropertyChanged event, that the given property has changed
    /// </summary>
    /// <param name="propName">The property name</param>
	public void OnPropertyChanged(string propName)
	{
		if(PropertyChanged!=null)
		{
			PropertyChanged(this,new System.ComponentModel.PropertyChangedEventArgs(propName));
		}
	}

	
    #region Basic functions for ctor, etc. (3) 

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
	protected override void Dispose(bool disposing)
	{
		if( disposing && components != null) components.Dispose();
		base.Dispose(disposing);
	}
	
	#region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
	}
	#endregion

    #endregion

    #endregion Methods 
}
