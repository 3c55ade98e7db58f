/*
 * Holds the mutable data shared by the document and its tool states: selected ids, a dirty flag,
 * the active button, the current hit node and session, drag start and last points, and a lock
 * flag.
 */
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using Vector2 = Point2D;
using BRASATRA.Core; using System; using System.Collections.Generic; using System.Drawing; using System.Drawing.Drawing2D; using System.Linq; using System.Text; using System.Threading.Tasks; public class EditorState {
	SortedSet<int> selectedIds=new SortedSet<int>();
	/// <summary>
	/// A new instance starts dirty, so IsDirty reads true until something clears it.
	/// </summary>
	bool isDirty=true;
	MouseButton button;
	ISceneNode hitNode=null;
	IEditSession hit=null;
	/// <summary>
	/// Both points hold -1e100 on each axis until a tool assigns them.
	/// </summary>
	Vector2 startPoint=new Vector2(-1e100,-1e100);
	Vector2 lastPoint=new Vector2(-1e100,-1e100);
	bool locked=false;
	internal EditorState() { }
	/// <summary>
	/// The setter is private, so the set instance never changes and callers edit it in place;
	/// Document.SelectById and DeselectById rely on this.
	/// </summary>
	public SortedSet<int> SelectedIds {
		get {
			return selectedIds;
		}
		private set {
			selectedIds=value;
		}
	}
	public bool IsDirty {
		get {
			return isDirty;
		}
		set {
			isDirty=value;
		}
	}
	public MouseButton Button {
		get {
			return button;
		}
		set {
			button=value;
		}
	}
	public ISceneNode HitNode {
		get {
			return hitNode;
		}
		set {
			hitNode=value;
		}
	}
	public IEditSession Hit {
		get {
			return hit;
		}
		set {
			hit=value;
		}
	}
	public Vector2 StartPoint {
		get {
			return startPoint;
		}
		set {
			startPoint=value;
		}
	}
	public Vector2 LastPoint {
		get {
			return lastPoint;
		}
		set {
			lastPoint=value;
		}
	}
	public bool Locked {
		get {
			return locked;
		}
		set {
			locked=value;
		}
	}
}
