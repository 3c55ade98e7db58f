/*
 * Holds a chart frame's settings as an immutable record. The constructor assigns every value
 * through private setters, and nothing afterwards changes them, so each public property reports
 * what was passed in. No validation or derivation happens here, so callers own the consistency
 * between values such as bounds, scales and placement.
 */
using Anchor = BoundingBox;
using PageSetup = TextAlignment;
using System.Collections.Generic;

public class ChartFrame : brik
{
	private double scaleX;
	private double scaleY;
	private int width;
	private int height;
	private bool isEnabled;
	private System.Collections.Generic.IEnumerable<int> values;
	private Anchor bounds;
	private PageMargins layout;
	private PageSetup alignment;
	private PlacementInfo placement;
	private BrushStyle source;
	private PageSetup orientation;
	/// <summary>
	/// Arguments are stored without null or range checks; values keeps the same sequence object, so
	/// a lazy or later-changed source is read as it is whenever it is enumerated.
	/// </summary>
	public ChartFrame(int width, int height, bool isEnabled, System.Collections.Generic.IEnumerable<int> values, Anchor bounds, PageMargins layout, PageSetup alignment, double scaleX, double scaleY, PlacementInfo placement, BrushStyle source, PageSetup orientation) : base()
	{
		ScaleX = scaleX;
		ScaleY = scaleY;
		Width = width;
		Height = height;
		IsEnabled = isEnabled;
		Values = values;
		Bounds = bounds;
		Layout = layout;
		Alignment = alignment;
		Placement = placement;
		Source = source;
		Orientation = orientation;
	}
	public double ScaleX
	{
		get
		{
			return scaleX;
		}
		private set
		{
			scaleX = value;
		}
	}
	public double ScaleY
	{
		get
		{
			return scaleY;
		}
		private set
		{
			scaleY = value;
		}
	}
	/// <summary>
	/// Width and Height are whole numbers, while ScaleX and ScaleY are doubles; no relation between
	/// them is enforced here.
	/// </summary>
	public int Width
	{
		get
		{
			return width;
		}
		private set
		{
			width = value;
		}
	}
	public int Height
	{
		get
		{
			return height;
		}
		private set
		{
			height = value;
		}
	}
	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		private set
		{
			isEnabled = value;
		}
	}
	public System.Collections.Generic.IEnumerable<int> Values
	{
		get
		{
			return values;
		}
		private set
		{
			values = value;
		}
	}
	public Anchor Bounds
	{
		get
		{
			return bounds;
		}
		private set
		{
			bounds = value;
		}
	}
	public PageMargins Layout
	{
		get
		{
			return layout;
		}
		private set
		{
			layout = value;
		}
	}
	public PageSetup Alignment
	{
		get
		{
			return alignment;
		}
		private set
		{
			alignment = value;
		}
	}
	public PlacementInfo Placement
	{
		get
		{
			return placement;
		}
		private set
		{
			placement = value;
		}
	}
	public BrushStyle Source
	{
		get
		{
			return source;
		}
		private set
		{
			source = value;
		}
	}
	public PageSetup Orientation
	{
		get
		{
			return orientation;
		}
		private set
		{
			orientation = value;
		}
	}
}
