/*
 * Mirrors one scene node in a tree of transform nodes. Each node combines its parent's Transform
 * with its own Bounds through Bounds.utvh. It is active when it is visible and its parent was
 * active, as of the last computation. Updates recompute the node, then recurse into its children.
 * FindHits maps a point into local space and converts it to each component shape's input unit. It
 * then measures the shape's offset, converts that to the layout unit, and records a hit when the
 * length is within the shape's Scale.
 */
using Conversion = Units;
using Vector2 = Point2D;
using BRASATRA.Core; using BRASATRA.Geometry; using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; internal class TransformNode {
	readonly ISceneNode node;
	readonly TransformNode parent;
	readonly HashSet<TransformNode> children;
	bool isActive;
	Bounds transform;
	/// <summary>
	/// A child adds itself to its parent's children set so later updates reach it; a root derives
	/// its transform from its own bounds alone.
	/// </summary>
	public TransformNode(ISceneNode node,TransformNode parent=null) {
		children=new HashSet<TransformNode>();
		this.node=node;
		if(parent==null) {
			Transform=node.Bounds.utvh();
			IsActive=node.IsVisible;
		} else {
			this.parent=parent;
			this.parent.AddChild(this);
			Transform=Bounds.utvh(this.parent.Transform,node.Bounds);
			// A child is active only if its parent is active and it is visible itself.
			IsActive=this.parent.IsActive&&node.IsVisible;
		}
	}
	public bool IsActive {
		get {
			return isActive;
		}
		private set {
			isActive=value;
		}
	}
	public Bounds Transform {
		get {
			return transform;
		}
		private set {
			transform=value;
		}
	}
	/// <summary>
	/// The parent is updated before recursing, so each child reads an already refreshed
	/// parent.Transform.
	/// </summary>
	public void UpdateTransform() {
		if(parent!=null) {
			Transform=Bounds.utvh(parent.Transform,node.Bounds);
		} else {
			Transform=node.Bounds.utvh();
		}
		foreach(var child in children) {
			child.UpdateTransform();
		}
	}
	public void UpdateEnabled() {
		if(parent!=null) {
			IsActive=parent.IsActive&&node.IsVisible;
		} else {
			IsActive=node.IsVisible;
		}
		foreach(var child in children) {
			child.UpdateEnabled();
		}
	}
	/// <summary>
	/// Only the link to the parent is removed; this node's own children stay linked, and
	/// ObjectRegistry unregisters them separately.
	/// </summary>
	public void Detach() {
		if(parent!=null) {
			parent.children.Remove(this);
		}
	}
	/// <summary>
	/// An inactive node returns an empty dictionary without testing any component.
	/// </summary>
	public System.Collections.Generic.Dictionary<ObjectId,IEditSession> FindHits(Vector2 point,double scaleX,double scaleY) {
		var hits=new System.Collections.Generic.Dictionary<ObjectId,IEditSession>();
		if(!IsActive) {
			return hits;
		}
		var components=node.Components;
		foreach(var component in components) {
			Vector2 local=Transform.utvh(point);
			// Transform.chsv.pvkp is passed as the angle parameter of every conversion.
			var input=ConvertFromDrawing(component.Shape.InputUnit,Transform.chsv.pvkp,scaleX,scaleY,local);
			var offset=component.Shape.MapPoint(input);
			Vector2 distance;
			switch(component.Shape.InputUnit) {
			case Dimension.Drawing:
				distance=ConvertFromDrawing(component.Shape.Layout,Transform.chsv.pvkp,scaleX,scaleY,offset);
				break;
			case Dimension.Millimeters:
				distance=ConvertFromMillimeters(component.Shape.Layout,Transform.chsv.pvkp,scaleX,scaleY,offset);
				break;
			case Dimension.Inches:
				distance=ConvertFromInches(component.Shape.Layout,Transform.chsv.pvkp,scaleX,scaleY,offset);
				break;
			default:
				throw new Exception("Unknown UnitOfLength.");
			}
			// Uses the Euclidean length of the converted offset; a length equal to Scale still
			// counts as a hit.
			var length=Math.Sqrt(distance.X*distance.X+distance.Y*distance.Y);
			if(length<=component.Shape.Scale) {
				// Dictionary.Add throws if two components of this node report the same NodeId.
				hits.Add(component.NodeId,component);
			}
		}
		return hits;
	}
	void AddChild(TransformNode child) {
		children.Add(child);
	}
	/// <summary>
	/// Example: angle 0 with scaleX 2 and scaleY 3 gives (2,3); at angle π/2 it gives (3,2), the
	/// axis scales swapped.
	/// </summary>
	static Tuple<double,double> GetAxisScale(double angle,double scaleX,double scaleY) {
		var cos=Math.Cos(angle);
		var sin=Math.Sin(angle);
		var x=Math.Sqrt(cos*cos*scaleX*scaleX+sin*sin*scaleY*scaleY);
		var y=Math.Sqrt(sin*sin*scaleX*scaleX+cos*cos*scaleY*scaleY);
		return new Tuple<double,double>(x,y);
	}
	/// <summary>
	/// InchesToDrawing divides by the same per-axis factors, so the two invert each other when both
	/// factors are nonzero.
	/// </summary>
	static Vector2 DrawingToInches(double angle,double scaleX,double scaleY,Vector2 point) {
		var axisScale=GetAxisScale(angle,scaleX,scaleY);
		return new Vector2(point.X*axisScale.Item1,point.Y*axisScale.Item2);
	}
	static Vector2 InchesToDrawing(double angle,double scaleX,double scaleY,Vector2 point) {
		var axisScale=GetAxisScale(angle,scaleX,scaleY);
		return new Vector2(point.X*(1d/axisScale.Item1),point.Y*(1d/axisScale.Item2));
	}
	static Vector2 ConvertFromDrawing(Dimension target,double angle,double scaleX,double scaleY,Vector2 point) {
		switch(target) {
		case Dimension.Drawing:
			return point;
		case Dimension.Millimeters:
			// Converting to millimetres goes through inches first. The factor
			// Conversion.coqu*39.37007874015748 is applied here as a divisor and in
			// ConvertFromMillimeters as a multiplier, so the conversions round-trip.
			return DrawingToInches(angle,scaleX,scaleY,point)*(1d/Conversion.coqu/39.37007874015748);
		case Dimension.Inches:
			return DrawingToInches(angle,scaleX,scaleY,point);
		default:
			throw new Exception("Unknown UnitOfLength.");
		}
	}
	static Vector2 ConvertFromMillimeters(Dimension target,double angle,double scaleX,double scaleY,Vector2 point) {
		switch(target) {
		case Dimension.Drawing:
			// Millimetres reach drawing units by way of inches, reversing the path in
			// ConvertFromDrawing.
			var inches=point*Conversion.coqu*39.37007874015748;
			return InchesToDrawing(angle,scaleX,scaleY,inches);
		case Dimension.Millimeters:
			return point;
		case Dimension.Inches:
			return point*Conversion.coqu*39.37007874015748;
		default:
			// An unhandled Dimension value throws instead of returning an unconverted point.
			throw new Exception("Unknown UnitOfLength.");
		}
	}
	static Vector2 ConvertFromInches(Dimension target,double angle,double scaleX,double scaleY,Vector2 point) {
		switch(target) {
		case Dimension.Drawing:
			return InchesToDrawing(angle,scaleX,scaleY,point);
		case Dimension.Millimeters:
			var millimeters=point*(1d/Conversion.coqu/39.37007874015748);
			return millimeters;
		case Dimension.Inches:
			return point;
		default:
			throw new Exception("Unknown UnitOfLength.");
		}
	}
}
