using ColorValue = ColorStop;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Represents a polygon whose edges are colored.</summary>
public class ColoredPolygon : ColoredPolygonBase
{
	/// <summary>The colors of the edges of the polygon.</summary>
	public System.Collections.Generic.IList<ColorValue> Colors
	{
		get { return this.colors; }
		// The setter copies the given list, so later changes to the caller's list do not reach
		// this polygon.
		set { this.colors = new List<ColorValue>(value); }
	}
	private List<ColorValue> colors;

	/// <summary>The polygon.</summary>
	public PolygonData Polygon { get { return polygon; } set { polygon = value; } }
	private PolygonData polygon;

	/// <summary>Initializes a new instance of the ColoredPolygon class that has a geometry equal to a given polygon and one color per edge.</summary>
	/// <param name="polygon">The polygon whose geometry is to be duplicated.</param>
	/// <param name="colors">The colors of the edges of the polygon.</param>
	public ColoredPolygon(PolygonData polygon, System.Collections.Generic.ICollection<ColorValue> colors)
	{
		Guard.NotNull(polygon, "polygon");
		Guard.NotNull(colors, "colors");
		if (colors.Any(c => c == null))
		{
			throw new ArgumentException();
		}
		// There is one color per edge, so the count has to equal polygon.ryte, and SetColor
		// indices stay within it.
		if (polygon.ryte != colors.Count)
		{
			throw new ArgumentException();
		}

		// The geometry and the colors are both copied, so the caller's polygon and collection stay
		// independent of this object.
		this.Polygon = new PolygonData(polygon);
		this.colors = new List<ColorValue>(colors);
	}

	/// <summary>Returns a new ColoredPolygon object that has the same geometry and colors as this object.</summary>
	public ColoredPolygonBase Clone()
	{
		// This goes back through the constructor, so the clone gets fresh copies and passes the
		// same checks.
		return new ColoredPolygon(this.Polygon, this.colors);
	}

	public System.Collections.Generic.IReadOnlyList<Point2D> Points => this.polygon;

	// The names 002's drawer reads (it calls this GradientRegionItem): corners and their colours.
	public PolygonData mhku => this.polygon;
	public System.Collections.Generic.IList<ColorValue> mhkv => this.colors;

	/// <summary>Changes one of the colors of the edges of the polygon.</summary>
	/// <param name="color">The new color.</param>
	/// <param name="index">The index of the color to be changed.</param>
	public void SetColor(ColorValue color, int index)
	{
		this.colors[index] = color;
	}
}
