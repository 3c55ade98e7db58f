/*
 * Measures how far a point lies outside a box region, per axis. Each offset is signed and taken
 * from the nearer edge, and is zero where the point is within range. Setting any property raises
 * LayoutChanged through a lock-free event.
 */
using Vector2 = Point2D;
using BRASATRA.Core; using System; public class RectangleProximity : ICoordinateMapper {
	public RectangleProximity(BoundingBox region,Dimension inputUnit,double scale,Dimension layout) {
		this.inputUnit=inputUnit;
		this.layout=layout;
		this.scale=scale;
		this.region=region;
	}
	double scale;
	BoundingBox region;
	Dimension inputUnit;
	Dimension layout;
	public Dimension InputUnit {
		get {
			return inputUnit;
		}
		set {
			inputUnit=value;
			EventHelper.Raise(layoutChanged);
		}
	}
	public Dimension Layout {
		get {
			return layout;
		}
		set {
			layout=value;
			EventHelper.Raise(layoutChanged);
		}
	}
	public double Scale {
		get {
			return scale;
		}
		set {
			scale=value;
			EventHelper.Raise(layoutChanged);
		}
	}
	Action layoutChanged;
	/// <summary>
	/// Lock-free subscription: the loop retries until the delegate field is swapped without another
	/// thread having replaced it in between.
	/// </summary>
	public event Action LayoutChanged {
		add {
			Action current=layoutChanged;
			Action previous;
			do {
				previous=current;
				Action combined=(Action)Delegate.Combine(previous,value);
				current=System.Threading.Interlocked.CompareExchange(ref layoutChanged,combined,previous);
			} while(current!=previous);
		}
		remove {
			Action current=layoutChanged;
			Action previous;
			do {
				previous=current;
				Action combined=(Action)Delegate.Remove(previous,value);
				current=System.Threading.Interlocked.CompareExchange(ref layoutChanged,combined,previous);
			} while(current!=previous);
		}
	}
	/// <summary>
	/// Example with region.wovw (0,0) and region.wovx (10,5): point (12,-1) gives dx = 2 and dy =
	/// -1, so the result is (2,-1); any point inside gives (0,0).
	/// </summary>
	public Vector2 MapPoint(Vector2 point) {
		var dx=0.0;
		// Below region.wovw the offset is negative, above region.wovx it is positive; the hit test
		// uses only its length.
		if(point.X<region.wovw.X) {
			dx=point.X-region.wovw.X;
		} else if(point.X>region.wovx.X) {
			dx=point.X-region.wovx.X;
		} else {
			dx=0.0;
		}
		var dy=0.0;
		if(point.Y<region.wovw.Y) {
			dy=point.Y-region.wovw.Y;
		} else if(point.Y>region.wovx.Y) {
			dy=point.Y-region.wovx.Y;
		} else {
			dy=0.0;
		}
		return new Vector2(dx,dy);
	}
	public BoundingBox Region {
		get {
			return region;
		}
		set {
			region=value;
			EventHelper.Raise(layoutChanged);
		}
	}
}
