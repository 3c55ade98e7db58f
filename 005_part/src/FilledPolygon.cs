using ColorValue = ColorStop;
/// <summary>Represents a polygonal region of a given color.</summary>
public class FilledPolygon : FilledPolygonBase
{
	/// <summary>The polygon region that is to be rendered solid.</summary>
	public PolygonData Polygon { get { return this.polygon; } set { this.polygon = new PolygonData(value); } }
	private PolygonData polygon;

	/// <summary>The color used to fill the polygonal region.</summary>
	public ColorValue Color { get { return this.color; } set { this.color = value; } }
	private ColorValue color;

	/// <summary>Initializes a new instance of the FilledPolygon class.</summary>
	/// <param name="color">The color used to fill the polygonal region.</param>
	/// <param name="polygon">The polygon region that is to be rendered solid.</param>
	public FilledPolygon(ColorValue color, PolygonData polygon)
	{
		Guard.NotNull(polygon, "polygon");

		this.Color = color ?? throw new System.ArgumentNullException();
		// The polygon is stored as a copy, and the Polygon setter also copies. Later edits to a
		// PolygonData passed in never reach this region.
		this.polygon = new PolygonData(polygon);
	}

	/// <summary>Returns a new FilledPolygon object that has a geometry and color that correspond exactly to this object.</summary>
	/// <returns>A new FilledPolygon object with the same properties as this object.</returns>
	public FilledPolygonBase Clone()
	{
		// The constructor copies the polygon, so the clone shares no geometry with this object.
		return new FilledPolygon(this.Color, this.polygon);
	}

	public System.Collections.Generic.IReadOnlyList<Point2D> Points => this.polygon;

	// The names 002's drawer reads (it calls this FillItem): corners and colour.
	public PolygonData dtkw => this.polygon;
	public ColorValue dtkx => this.Color;
}
