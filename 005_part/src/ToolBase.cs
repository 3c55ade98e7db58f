/*
 * Defines the tool state base. Every pointer, tool and removal callback is a virtual no-op, so a
 * derived state overrides only the events it handles. TryGetHoverInfo by default reports no
 * cursor.
 */
using Cursor = System.Windows.Forms.Cursor;
using BRASATRA.Drawing.TwoD.GuiInterfaces;
using Vector2 = Point2D;
using BRASATRA.Core; using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using System.Drawing; using System.Drawing.Drawing2D;
internal abstract class ToolBase : ToolElement {
	public virtual void OnStart(MouseButton button) { }
	public virtual void OnContinue(MouseButton button) { }
	public virtual void OnEnd(MouseButton button) { }
	public virtual void OnCancel() { }
	public virtual void OnDrag(Vector2 from,Vector2 to) { }
	public virtual void OnRelease() { }
	public virtual void OnObjectPressed(ObjectId id) { }
	/// <summary>
	/// Returns false with a null cursor, so callers must check the result before using cursor.
	/// </summary>
	public virtual bool TryGetHoverInfo(out Cursor cursor) {
		cursor=null; return false;
	}
	public virtual void OnObjectRemoved(ObjectId id) { }
}
