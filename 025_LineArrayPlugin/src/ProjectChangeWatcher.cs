/*
 * Funnels change notifications from the workspace and from two collections obtained through
 * workspace.Timer into one Changed action, which starts out as xerj and can be replaced. The
 * OnChanged overloads let each event signature reach that action.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class ProjectChangeWatcher : DataObjectBase
	{
		private ObservableCollection<ElementCoefficients> elementCoefficients;
		private ObservableCollection<euuh> elements;
		private System.Action changed;
		public ProjectChangeWatcher(IWorkspaceItem workspace) : base(S4.ObjectModel.Interfaces.DataObjectType.ToolTrace)
		{
			Changed = xerj;
			workspace.nlmi += OnChanged;
			elementCoefficients = workspace.Timer.mvkb<ElementCoefficients>();
			elementCoefficients.pkcq += OnChanged;
			elementCoefficients.cmkb();

			elements = workspace.Timer.mvkb<euuh>();
			elements.pkcq += OnChanged;
			elements.pkcn += OnChanged;
			elements.cmkb();
		}

		public System.Action Changed
		{
			get
			{
				return changed;
			}
			set
			{
				changed = value;
			}
		}

		private void OnChanged(object sender, ChangeArgs args)
		{
			// Changes reported in the Drag stage are dropped, so intermediate drag steps raise
			// nothing.
			if (args.Stage == BRASATRA.Focus.Model.ProjectChangedStage.Drag)
			{
				return;
			}

			Changed();
		}

		private void OnChanged()
		{
			Changed();
		}

		private void OnChanged(System.Collections.Generic.IEnumerable<euuh> items)
		{
			OnChanged();
		}
	}
}
