/*
 * Ties together a registry of scene nodes, a selection tracker, shared editor state and view
 * scale, and a host that runs tool states. The constructor wires all three tool states to the same
 * registry and state. Pointer and tool calls are forwarded to host.rmfe. Node removals reported by
 * the registry reach it through OnNodeRemoved.
 */
using Cursor = System.Windows.Forms.Cursor;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using Vector2 = Point2D;
using BRASATRA.Core; using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using System.Drawing; using System.Drawing.Drawing2D;
public class Document : DocumentBase, ISelection {
	public Document() {
		registry=new ObjectRegistry();
		selection=new SelectionTracker();
		state=new EditorState();
		scale=new ScaleSettings();
		rootId=new ObjectId();
		var tools=new ToolSet();
		// The default, selected and create states receive the same registry and EditorState
		// instances, so they see one set of hit and drag data; only the create tool also gets the
		// scale settings.
		tools.DefaultState=new IdleState(tools,registry,state);
		tools.SelectedState=new MouseButtonState(tools,registry,state);
		tools.CreateTool=new ScaledDragState(tools,registry,state,scale);
		// The host is constructed with the default state.
		host=new ToolHost<ToolBase>(tools.DefaultState);
		// Every id the registry unregisters, including descendants removed with a subtree, is
		// passed on to host.rmfe.OnObjectRemoved.
		registry.NodeRemoved+=OnNodeRemoved;
	}
	readonly ToolHost<ToolBase> host;
	readonly ObjectRegistry registry;
	readonly SelectionTracker selection;
	readonly EditorState state;
	readonly ScaleSettings scale;
	readonly ObjectId rootId;
	void OnNodeRemoved(ObjectId id) {
		host.rmfe.OnObjectRemoved(id);
	}
	public ObjectId RootId {
		get {
			return rootId;
		}
	}
	public bool IsDirty {
		get {
			return state.IsDirty;
		}
		set {
			state.IsDirty=value;
		}
	}
	public System.Collections.Generic.SortedSet<int> SelectedIds {
		get {
			return state.SelectedIds;
		}
	}
	public ISelectionSource SelectionSource {
		get {
			return selection;
		}
	}
	public void SelectById(int id) {
		// Adding an id that is already present leaves the set unchanged.
		if(!state.SelectedIds.Contains(id)) {
			state.SelectedIds.Add(id);
		}
	}
	public void DeselectById(int id) {
		if(state.SelectedIds.Contains(id)) {
			state.SelectedIds.Remove(id);
		}
	}
	/// <summary>
	/// The factors are stored here and also given to the registry, which reads its own copy during
	/// hit tests, so both must change together.
	/// </summary>
	public void SetScale(double scaleX,double scaleY) {
		scale.ScaleX=scaleX;
		scale.ScaleY=scaleY;
		registry.Resize(scaleX,scaleY);
	}
	/// <summary>
	/// Each node is registered together with its whole subtree; an id that is already registered
	/// makes the registry throw.
	/// </summary>
	public void SelectNodes(System.Collections.Generic.IEnumerable<ISceneNode> nodes) {
		foreach(var node in nodes) {
			registry.AddNode(node);
		}
	}
	/// <summary>
	/// Each id is removed with its subtree; an id that is not registered makes the registry's
	/// dictionary lookup throw.
	/// </summary>
	public void DeselectIds(System.Collections.Generic.IEnumerable<ObjectId> ids) {
		foreach(var id in ids) {
			registry.RemoveNode(id);
		}
	}
	public void StartTool(MouseButton button) {
		host.rmfe.OnStart(button);
	}
	public void ContinueTool(MouseButton button) {
		host.rmfe.OnContinue(button);
	}
	public void EndTool(MouseButton button) {
		host.rmfe.OnEnd(button);
	}
	public void CancelTool() {
		host.rmfe.OnCancel();
	}
	public void PointerDrag(Vector2 from,Vector2 to) {
		host.rmfe.OnDrag(from,to);
	}
	public void PointerRelease() {
		host.rmfe.OnRelease();
	}
	public void SelectItem(SelectableItem item) {
		selection.Select(item);
	}
	public void DeselectItem(SelectableItem item) {
		selection.Deselect(item);
	}
	public void PointerPress(ObjectId id) {
		host.rmfe.OnObjectPressed(id);
	}
	/// <summary>
	/// Returns whatever host.rmfe reports; the ToolBase default is false with a null cursor.
	/// </summary>
	public bool TryGetHover(out Cursor cursor) {
		return host.rmfe.TryGetHoverInfo(out cursor);
	}
}
