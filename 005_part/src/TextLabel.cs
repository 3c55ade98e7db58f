using FontInfo = FontFamilyKind;
using ColorValue = ColorStop;
using Vector2 = Point2D;
using System;

/// <summary>Represents a text graphic with an anchor point in the drawing.</summary>
public class TextLabel : TextLabelBase
{
	/// <summary>The string to be displayed.</summary>
	public string Text
	{
		get { return this.text; }
		set { this.text = value; }
	}
	/// <summary>
	/// The constructor rejects a null text, but the setter assigns whatever it is given.
	/// </summary>
	private string text;

	/// <summary>The anchor point of the text.</summary>
	public Vector2 Anchor
	{
		get { return this.anchor; }
		set { this.anchor = value; }
	}
	private Vector2 anchor;

	/// <summary>The color of the text.</summary>
	public ColorValue Color
	{
		get { return this.color; }
		set { this.color = value; }
	}
	private ColorValue color;

	/// <summary>The size of the text glyphs.</summary>
	public double FontSize
	{
		get { return this.fontSize; }
		set { this.fontSize = value; }
	}
	private double fontSize;

	/// <summary>The font to use to render the text.</summary>
	public FontInfo Font
	{
		get { return this.font; }
		set { this.font = value; }
	}
	private FontInfo font;

	/// <summary>Whether the text is bold.</summary>
	public bool Bold
	{
		get { return this.bold; }
		set { this.bold = value; }
	}
	private bool bold;

	/// <summary>The alignment of the text with respect to its anchor point.</summary>
	public TextAlignment Alignment
	{
		get { return this.alignment; }
		set { this.alignment = value; }
	}
	private TextAlignment alignment;

	/// <summary>Whether the text is visible.</summary>
	public bool Visible
	{
		get { return this.visible; }
		set { this.visible = value; }
	}
	/// <summary>
	/// Visible has no default here because the constructor requires it, as it does Enabled.
	/// </summary>
	private bool visible;

	/// <summary>Whether the text is enabled.</summary>
	public bool Enabled
	{
		get { return this.enabled; }
		set { this.enabled = value; }
	}
	private bool enabled;

	/// <summary>The stacking order of the text.</summary>
	public int ZOrder
	{
		get { return this.zOrder; }
		set { this.zOrder = value; }
	}
	/// <summary>
	/// Any int is accepted, including negative values.
	/// </summary>
	private int zOrder;

	/// <summary>Initializes a new instance of the TextLabel class.</summary>
	/// <param name="text">The string to be displayed.</param>
	/// <param name="anchor">The anchor point of the text.</param>
	/// <param name="color">The color of the text.</param>
	/// <param name="fontSize">The size of the text glyphs.</param>
	/// <param name="font">The font to use to render the text.</param>
	/// <param name="bold">Whether the text is bold.</param>
	/// <param name="alignment">The alignment of the text with respect to its anchor point.</param>
	/// <param name="visible">Whether the text is visible.</param>
	/// <param name="enabled">Whether the text is enabled.</param>
	/// <param name="zOrder">The stacking order of the text.</param>
	public TextLabel(string text, Vector2 anchor, ColorValue color, double fontSize, FontInfo font, bool bold, TextAlignment alignment, bool visible, bool enabled, int zOrder)
	{
		// Only text and color are checked for null. The other arguments are stored as given, with
		// no range check on fontSize or zOrder.
		this.Text = text ?? throw new ArgumentNullException();
		this.Color = color ?? throw new ArgumentNullException();
		this.Anchor = anchor;
		this.FontSize = fontSize;
		this.Font = font;
		this.Bold = bold;
		this.Alignment = alignment;
		this.Visible = visible;
		this.Enabled = enabled;
		this.ZOrder = zOrder;
	}

	/// <summary>Returns a new TextLabel object that has the same properties as this object.</summary>
	/// <returns>A new TextLabel object that has the same properties as this object.</returns>
	public TextLabelBase Clone()
	{
		// Clone goes through the constructor, so the clone passes the same null checks on Text and
		// Color and receives every property unchanged.
		return new TextLabel(this.Text, this.Anchor, this.Color, this.FontSize, this.Font, this.Bold, this.Alignment, this.Visible, this.Enabled, this.ZOrder) { qkgz = this.qkgz, qkhd = this.qkhd };
	}

	// The names 002's drawer and measurer and 026's layout read (TextLabelBase): the text, its
	// colour, font, bold, italic, anchor, size and alignment, whether it turns with its node, and
	// the stacking order by which overlapping texts are dropped.
	public string qkgv => this.Text;
	public ColorValue qkgw => this.Color;
	public FontInfo qkgx => this.Font;
	public bool qkgy => this.Bold;
	/// <summary>Whether the text is italic.</summary>
	public bool qkgz { get; set; }
	public Vector2 qkha => this.Anchor;
	public double qkhb => this.FontSize;
	public TextAlignment qkhc => this.Alignment;
	/// <summary>Whether the text turns with its node's rotation.</summary>
	public bool qkhd { get; set; }
	public int Priority => this.ZOrder;
}
