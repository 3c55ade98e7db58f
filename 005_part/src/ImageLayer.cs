using FontInfo = TextAlignment;
using Vector2 = Point2D;
using System;
using System.Drawing;

/// <summary>Represents a bitmap image displayed in the drawing.</summary>
public class ImageLayer : ImageLayerBase, IDisposable
{
	/// <summary>The image to be displayed.</summary>
	public System.Drawing.Image Image
	{
		get { return this.image; }
		set { this.image = value; }
	}
	private System.Drawing.Image image;
	/// <summary>The horizontal offset of the image.</summary>
	public double OffsetX
	{
		get { return this.offsetX; }
		set { this.offsetX = value; }
	}
	private double offsetX;
	/// <summary>The vertical offset of the image.</summary>
	public double OffsetY
	{
		get { return this.offsetY; }
		set { this.offsetY = value; }
	}
	private double offsetY;
	/// <summary>The position of the image, in drawing coordinates.</summary>
	public Vector2 Origin
	{
		get { return this.origin; }
		set { this.origin = value; }
	}
	private Vector2 origin;
	/// <summary>The style applied to the image.</summary>
	public FontInfo Style
	{
		get { return this.style; }
		set { this.style = value; }
	}
	private FontInfo style;
	/// <summary>The opacity of the image. Defaults to 1.</summary>
	public double Opacity
	{
		get { return this.opacity; }
		set { this.opacity = value; }
	}
	/// <summary>
	/// The field starts at 1, but the constructor always overwrites it with its opacity argument.
	/// </summary>
	private double opacity = 1;

	/// <summary>Initializes a new instance of the ImageLayer class.</summary>
	/// <param name="image">The image to be displayed.</param>
	/// <param name="offsetX">The horizontal offset of the image.</param>
	/// <param name="offsetY">The vertical offset of the image.</param>
	/// <param name="origin">The position of the image, in drawing coordinates.</param>
	/// <param name="style">The style applied to the image.</param>
	/// <param name="opacity">The opacity of the image.</param>
	public ImageLayer(System.Drawing.Image image, double offsetX, double offsetY, Vector2 origin, FontInfo style, double opacity)
	{
		// Dispose disposes this same Image instance. An image shared with other layers or with the
		// caller is disposed for all of them.
		if (image == null)
		{
			throw new ArgumentNullException();
		}

		this.Image = image;
		this.OffsetX = offsetX;
		this.OffsetY = offsetY;
		this.Origin = origin;
		this.Style = style;
		this.Opacity = opacity;
	}

	// The names 002's drawer reads (it calls this ImageItem): the image, its two extents, its
	// position, anchor and opacity.
	public System.Drawing.Image xpsm => this.Image;
	public double xpsn => this.OffsetX;
	public double xpso => this.OffsetY;
	public Vector2 xpsp => this.Origin;
	public FontInfo xpsq => this.Style;
	public double xpsr => this.Opacity;

	/// <summary>Releases any resources consumed by the image.</summary>
	public void Dispose()
	{
		// This disposes whatever Image holds at the time, including an image assigned through the
		// setter after construction.
		this.Image.Dispose();
	}
}
