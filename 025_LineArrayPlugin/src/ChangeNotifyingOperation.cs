/*
 * Exported as an IDataTransfer: Transfer calls target.Contains(src) while the shared
 * UndoRedoHandler's vype flag is true, then clears the flag and asks target to Update with the
 * rotation, text, data and group change flags, marked as coming from the GUI.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export(typeof(IDataTransfer))]
    internal class ChangeNotifyingOperation : IDataTransfer
    {
        private readonly UndoRedoHandler _currency;

        public ChangeNotifyingOperation(UndoRedoHandler currency)
        {
            _currency = currency;
        }

        public void Transfer(IWorkspaceItem src, IWorkspaceItem target, object userData)
        {
            _currency.vype = true;
            target.Contains(src);

            const ChangeFlags p1 =
                ChangeFlags.Rotation |
                ChangeFlags.Text |
                ChangeFlags.Data |
                ChangeFlags.Group
                ;

            // vype is cleared before Update, so Update runs with the flag false.
            _currency.vype = false;
            target.Update(userData, p1, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }
    }
}
