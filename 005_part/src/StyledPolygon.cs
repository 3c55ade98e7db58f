using ColorValue = ColorStop;
/// <summary>Represents a polygonal region of a given color with an outline stroke.</summary>
public class StyledPolygon : StyledPolygonBase
{
	/// <summary>The polygon that is to be rendered solid and outlined.</summary>
	public PolygonData Polygon { get { return this.polygon; } set { this.polygon = value; } }
	/// <summary>
	/// Unlike both constructors, this setter stores the given PolygonData without copying it, so
	/// the caller's object and this polygon share geometry.
	/// </summary>
	private PolygonData polygon;

	/// <summary>The thickness of the outline stroke.</summary>
	public double StrokeWidth { get { return this.strokeWidth; } set { this.strokeWidth = value; } }
	private double strokeWidth;

	/// <summary>The line cap for each end of the outline stroke.</summary>
	public LineCap LineCap { get { return this.lineCap; } set { this.lineCap = value; } }
	private LineCap lineCap;

	/// <summary>The join style at the corners of the outline stroke.</summary>
	public LineJoin LineJoin { get { return this.lineJoin; } set { this.lineJoin = value; } }
	private LineJoin lineJoin;

	/// <summary>The color of the region inside the outline stroke.</summary>
	public ColorValue Fill { get { return this.fill; } set { this.fill = value; } }
	private ColorValue fill;

	/// <summary>The color of the outline stroke.</summary>
	public ColorValue Stroke { get { return this.stroke; } set { this.stroke = value; } }
	private ColorValue stroke;

	/// <summary>Initializes a new instance of the StyledPolygon class that has default stroke properties.</summary>
	/// <param name="polygon">The polygon shape to create a new copy of.</param>
	/// <param name="fillColor">The color of the region inside the outline stroke.</param>
	/// <param name="strokeColor">The color of the outline stroke.</param>
	public StyledPolygon(PolygonData polygon, ColorValue fillColor, ColorValue strokeColor)
	{
		Guard.NotNull(polygon, "polygon");

		this.Polygon = new PolygonData(polygon);
		// The defaults are a stroke width of 1 and the zero values of LineCap and LineJoin.
		this.StrokeWidth = 1;
		this.LineCap = default(LineCap);
		this.LineJoin = default(LineJoin);
		this.Fill = fillColor ?? throw new System.ArgumentNullException();
		this.Stroke = strokeColor ?? throw new System.ArgumentNullException();
	}

	/// <summary>Initializes a new instance of the StyledPolygon class.</summary>
	/// <param name="polygon">The polygon shape to create a new copy of.</param>
	/// <param name="fillColor">The color of the region inside the outline stroke.</param>
	/// <param name="strokeColor">The color of the outline stroke.</param>
	/// <param name="strokeThickness">The thickness of the outline stroke.</param>
	/// <param name="strokeCap">The line cap for each end of the outline stroke.</param>
	/// <param name="strokeJoin">The join style at the corners of the outline stroke.</param>
	public StyledPolygon(PolygonData polygon, ColorValue fillColor, ColorValue strokeColor, double strokeThickness, LineCap strokeCap, LineJoin strokeJoin)
	{
		// This copies the polygon, as the shorter overload does, so the new object does not share
		// geometry with the argument.
		this.Polygon = new PolygonData(polygon);
		this.StrokeWidth = strokeThickness;
		this.LineCap = strokeCap;
		this.LineJoin = strokeJoin;
		this.Fill = fillColor;
		this.Stroke = strokeColor;
	}

	/// <summary>Returns a new StyledPolygon object that has a geometry and colors that correspond exactly to this object.</summary>
	/// <returns>A new StyledPolygon object with the same properties as this object.</returns>
	public StyledPolygonBase Clone()
	{
		// This uses the full overload so the clone keeps the current stroke width, cap and join
		// instead of the defaults of the short constructor.
		return new StyledPolygon(this.Polygon, this.Fill, this.Stroke, this.StrokeWidth, this.LineCap, this.LineJoin) { qjvb = this.qjvb };
	}

	public System.Collections.Generic.IReadOnlyList<Point2D> Points => this.polygon;

	// The names 002's drawer reads (it calls this PolygonItem): corners, outline width, dash style,
	// fill and outline colours.
	public PolygonData qjuz => this.polygon;
	public double qjva => this.StrokeWidth;
	/// <summary>The dash style of the outline.</summary>
	public LineStyle qjvb { get; set; }
	public ColorValue qjvd => this.Fill;
	public ColorValue qjve => this.Stroke;
}
