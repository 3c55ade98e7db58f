/*
 * Measures how far a point lies from the segment between Start and End. MapPoint projects the
 * point onto the segment direction. It returns the perpendicular offset when the projection falls
 * within the segment and a huge sentinel otherwise. Setting any property raises LayoutChanged, and
 * setting an end also recomputes the direction first.
 */
using Vector2 = Point2D;
using BRASATRA.Core; using System; using System.Collections.Generic; using System.Drawing; using System.Drawing.Drawing2D; using System.Linq; using System.Text; using System.Threading.Tasks; public class LineSegmentProximity : ICoordinateMapper {
	public LineSegmentProximity(Vector2 start,Vector2 end,Dimension inputUnit,double scale,Dimension layout) {
		this.inputUnit=inputUnit;
		this.layout=layout;
		this.scale=scale;
		this.start=start;
		this.end=end;
		// direction must stay in step with start and end; the Start and End setters recompute it
		// before raising the event.
		direction=(this.end-this.start).remv();
	}
	Dimension inputUnit;
	Dimension layout;
	double scale;
	Vector2 start;
	Vector2 end;
	Vector2 direction;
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
	/// Lock-free subscription: the combined delegate is written only if no other thread replaced
	/// the field since it was read, otherwise the loop retries.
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
	/// Example, assuming direction is the unit vector (1,0): start (0,0), end (10,0), point (4,3)
	/// gives length 10 and projection 4, inside the range, so the result is (4,3)-(0,0)-(4,0) =
	/// (0,3).
	/// </summary>
	public Vector2 MapPoint(Vector2 point) {
		var min=0.0;
		var length=Math.Sqrt((end-start)*(end-start));
		var projection=direction*(point-start);
		// A projection before start or past end returns double.MaxValue on both axes, so the hit
		// test in TransformNode.FindHits sees an enormous distance.
		if(projection<min||projection>length) {
			return new Vector2(double.MaxValue,double.MaxValue);
		}
		return point-start-direction*projection;
	}
	public Vector2 Start {
		get {
			return start;
		}
		set {
			start=value;
			direction=(end-start).remv();
			EventHelper.Raise(layoutChanged);
		}
	}
	public Vector2 End {
		get {
			return end;
		}
		set {
			end=value;
			direction=(end-start).remv();
			EventHelper.Raise(layoutChanged);
		}
	}
}
