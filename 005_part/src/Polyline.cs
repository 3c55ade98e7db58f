using ColorValue = ColorStop;
using Vector2 = Point2D;
using System.Collections.Generic;
using System.Linq;

/// <summary>Represents a colored polyline.</summary>
public class Polyline : PolylineBase
{
	/// <summary>A sequence of connected points to be outlined in a drawing.</summary>
	public System.Collections.Generic.IReadOnlyList<Vector2> Points => this.points;
	/// <summary>
	/// The list is exposed as IReadOnlyList, and within this class it is changed only by Clear and
	/// AddRange.
	/// </summary>
	private readonly List<Vector2> points;

	/// <summary>The thickness of the polyline to be drawn.</summary>
	public double Width
	{
		get { return this.width; }
		set { this.width = value; }
	}
	private double width;

	/// <summary>The cap to attach to the ends of the polyline.</summary>
	public LineCap Cap
	{
		get { return this.cap; }
		set { this.cap = value; }
	}
	private LineCap cap;

	/// <summary>The style of joint attached to the corners of the polyline.</summary>
	public LineJoin Join
	{
		get { return this.join; }
		set { this.join = value; }
	}
	private LineJoin join;

	/// <summary>The color of the polyline to be drawn.</summary>
	public ColorValue Color
	{
		get { return this.color; }
		set { this.color = value; }
	}
	private ColorValue color;

	/// <summary>Initializes a new instance of the Polyline class that has default stroke properties.</summary>
	/// <param name="points">A sequence of connected points to be outlined in a drawing.</param>
	/// <param name="color">The color of the polyline to be drawn.</param>
	public Polyline(System.Collections.Generic.IEnumerable<Vector2> points, ColorValue color)
		: this(points, color, 1.0, default(LineCap), default(LineJoin))
	{
	}

	/// <summary>Initializes a new instance of the Polyline class to have the given properties.</summary>
	/// <param name="points">A sequence of connected points to be outlined in a drawing.</param>
	/// <param name="color">The color of the polyline to be drawn.</param>
	/// <param name="thickness">The thickness of the polyline to be drawn.</param>
	/// <param name="cap">The cap to attach to the ends of the polyline.</param>
	/// <param name="join">The style of joint attached to the corners of the polyline.</param>
	public Polyline(System.Collections.Generic.IEnumerable<Vector2> points, ColorValue color, double thickness, LineCap cap, LineJoin join)
	{
		Guard.NotNull(points, "points");
		Guard.NotNull(color, "color");

		// The points are copied into a new list, so a lazy sequence is enumerated once here. Later
		// changes to the source do not affect this polyline.
		this.points = new List<Vector2>();
		foreach (Vector2 point in points)
		{
			this.points.Add(point);
		}

		this.Width = thickness;
		this.Cap = cap;
		this.Join = join;
		this.Color = color;
	}

	/// <summary>Returns a new Polyline object that has the same properties as this object.</summary>
	/// <returns>A new Polyline object that has the same properties as this object.</returns>
	public PolylineBase Clone()
	{
		// The constructor copies this.points, so the clone and this object keep separate point
		// lists.
		return new Polyline(this.points, this.Color, this.Width, this.Cap, this.Join) { haan = this.haan };
	}

	// The names 002's drawer reads (it calls a polyline PolylineItem): points, width, dash style
	// and colour.
	public System.Collections.Generic.IReadOnlyList<Vector2> haal => this.points;
	public double haam => this.Width;
	/// <summary>The dash style of the line.</summary>
	public LineStyle haan { get; set; }
	public ColorValue haap => this.Color;

	/// <summary>Removes all points from the polyline.</summary>
	public void Clear()
	{
		// An empty polyline is allowed, and the constructor also accepts an empty sequence.
		this.points.Clear();
	}

	/// <summary>Appends points to the end of the polyline.</summary>
	public void AddRange(System.Collections.Generic.IList<Vector2> points)
	{
		// New points go after the existing ones in the given order, and duplicate points are kept.
		this.points.AddRange(points);
	}
}
