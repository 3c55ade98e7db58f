/*
 * Keeps a set of selected items and raises SelectionStarted or SelectionEnded only when Select or
 * Deselect actually changes membership.
 */
using BRASATRA.Core; using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using System.Drawing; using System.Drawing.Drawing2D;
public class SelectionTracker : ISelectionSource {
	readonly HashSet<SelectableItem> selected=new HashSet<SelectableItem>();
	public event Action<SelectableItem> SelectionStarted;
	public event Action<SelectableItem> SelectionEnded;
	/// <summary>
	/// Only tests membership; the set is not changed.
	/// </summary>
	public bool TrySelect(SelectableItem item) {
		return selected.Contains(item);
	}
	internal void Select(SelectableItem item) {
		// Selecting an item already in the set raises no second event.
		if(!selected.Contains(item)) {
			selected.Add(item);
			RaiseSelectionStarted(item);
		}
	}
	internal void Deselect(SelectableItem item) {
		if(selected.Contains(item)) {
			selected.Remove(item);
			RaiseSelectionEnded(item);
		}
	}
	void RaiseSelectionStarted(SelectableItem item) {
		// The handler is copied to a local first, so an unsubscribe between the check and the call
		// cannot leave a null to invoke.
		Action<SelectableItem> handler=SelectionStarted;
		handler?.Invoke(item);
	}
	void RaiseSelectionEnded(SelectableItem item) {
		Action<SelectableItem> handler=SelectionEnded;
		handler?.Invoke(item);
	}
}
