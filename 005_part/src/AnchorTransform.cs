using Vector2 = Point2D;
using System;

/// <summary>Maps points relative to an anchor point.</summary>
public class AnchorTransform : ICoordinateMapper
{
	private double scale;
	private Vector2 anchor;
	private double distance;
	private Dimension direction;
	private Dimension layout;

	/// <summary>Initializes a new instance of the AnchorTransform class.</summary>
	/// <param name="anchor">The anchor point.</param>
	/// <param name="distance">The distance by which mapped points are pulled toward the anchor.</param>
	/// <param name="direction">The direction.</param>
	/// <param name="scale">The scale.</param>
	/// <param name="layout">The layout.</param>
	public AnchorTransform(Vector2 anchor, double distance, Dimension direction, double scale, Dimension layout)
	{
		// The constructor assigns fields directly, so no LayoutChanged event is raised during
		// construction.
		this.direction = direction;
		this.layout = layout;
		this.scale = scale;
		this.anchor = anchor;
		this.distance = distance;
	}

	/// <summary>Gets and sets the unit points are given in.</summary>
	public Dimension InputUnit
	{
		get
		{
			return this.direction;
		}
		set
		{
			this.direction = value;
			// Every setter raises LayoutChanged, even when the new value equals the old one.
			EventHelper.Raise(this.LayoutChanged);
		}
	}

	/// <summary>Gets and sets the layout.</summary>
	public Dimension Layout
	{
		get
		{
			return this.layout;
		}
		set
		{
			this.layout = value;
			EventHelper.Raise(this.LayoutChanged);
		}
	}

	/// <summary>Gets and sets the anchor point.</summary>
	public Vector2 Anchor
	{
		get
		{
			return this.anchor;
		}

		set
		{
			this.anchor = value;
			EventHelper.Raise(this.LayoutChanged);
		}
	}

	/// <summary>Gets and sets the distance by which mapped points are pulled toward the anchor.</summary>
	public double Distance
	{
		get
		{
			return this.distance;
		}
		set
		{
			this.distance = value;
			EventHelper.Raise(this.LayoutChanged);
		}
	}

	/// <summary>Gets and sets the scale.</summary>
	public double Scale
	{
		get
		{
			return this.scale;
		}
		set
		{
			this.scale = value;
			EventHelper.Raise(this.LayoutChanged);
		}
	}

	/// <summary>Occurs when setting any property.</summary>
	public event Action LayoutChanged;

	/// <summary>Returns the displacement of a point from the anchor, shortened by the distance and never reversed.</summary>
	/// <param name="point">The point to be mapped.</param>
	/// <returns>The mapped displacement.</returns>
	public Vector2 MapPoint(Vector2 point)
	{
		// The displacement is point minus anchor.
		Vector2 displacement = -this.anchor + point;

		// Math.Max keeps the factor at least 0. When distance exceeds the displacement's length, the
		// result is the zero vector, never a reversed one.
		return displacement * Math.Max(0, 1 - this.distance / Math.Sqrt(displacement * displacement));
	}
}
