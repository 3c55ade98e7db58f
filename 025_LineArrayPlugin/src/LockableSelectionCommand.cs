/*
 * Prepares an edit by adding the lockable selection's current Value to the collection that will be
 * edited. Both arguments are required, and Value is read when Prepare runs rather than when the
 * command is built, so later changes to the selection are picked up.
 */
using System;

namespace LineArrayPlugin
{
    internal class LockableSelectionCommand : IPrepare2
    {
        public LockableSelectionCommand(IObjectCollection selectionThatWillBeEdited, ILockable lockableSelection)
        {
            if (selectionThatWillBeEdited == null)
            {
                throw new ArgumentNullException("selectionThatWillBeEdited");
            }
            if (lockableSelection == null)
            {
                throw new ArgumentNullException("lockableSelection");
            }
            this.selectionThatWillBeEdited = selectionThatWillBeEdited;
            this.lockableSelection = lockableSelection;
        }

        public void Prepare()
        {
            selectionThatWillBeEdited.Add(lockableSelection.Value);
        }

        private readonly IObjectCollection selectionThatWillBeEdited;
        private readonly ILockable lockableSelection;
    }
}
