/*
 * Holds the tool state slots. The Document constructor fills the default, selected and create
 * slots and leaves CustomState null.
 */
using BRASATRA.Core; using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using System.Drawing; using System.Drawing.Drawing2D; using System.Reflection;
internal class ToolSet : IStateSet {
	ToolBase defaultState=null;
	/// <summary>
	/// Typed as ScaledDragState rather than ToolBase, so only that state type fits this slot.
	/// </summary>
	ScaledDragState createTool=null;
	ToolBase selectedState=null;
	ToolBase customState=null;
	public ToolBase DefaultState {
		get {
			return defaultState;
		}
		set {
			defaultState=value;
		}
	}
	public ScaledDragState CreateTool {
		get {
			return createTool;
		}
		set {
			createTool=value;
		}
	}
	public ToolBase SelectedState {
		get {
			return selectedState;
		}
		set {
			selectedState=value;
		}
	}
	public ToolBase CustomState {
		get {
			return customState;
		}
		set {
			customState=value;
		}
	}
}
