/*
 * Keeps the selection's lock state and the view's msnu flag in step in both directions, and
 * supplies the view's epeg items. A change to either the selection's value or its lock rewrites
 * msnu from IsLocked, while the view's fnoi event copies msnu back into IsLocked.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    partial class LabelSelectionView : IItemProvider2
    {
        private readonly Geometry.nged view;

        private readonly IOpenerUntyped opener;

        private readonly ILockable selection;

        private INotice notice;

        public LabelSelectionView(ILockable lockableSelection, Geometry.nggw viewFactory, IOpenerUntyped labelService)
        {
            Guard.NotNull(lockableSelection, "lockableSelection");
            Guard.NotNull(viewFactory, "viewFactory");
            Guard.NotNull(labelService, "labelService");
            selection = lockableSelection;
            view = viewFactory.rgmn();
            opener = labelService;
            // The view takes the current lock state before any handler is attached, so events only
            // need to carry later changes.
            view.msnu = selection.IsLocked;
            selection.ValueChanged += UpdateView;
            selection.LockChanged += UpdateView;
            view.fnoi += UpdateSelection;
        }

        public IEnumerable<object> GetItems()
        {
            return view.epeg();
        }

        private INotice OpenLabel(object label)
        {
            return opener.Open(label);
        }

        private void UpdateView(object value) => UpdateView();

        private void UpdateView()
        {
            view.msnu = selection.IsLocked;
        }

        private void UpdateSelection()
        {
            selection.IsLocked = view.msnu;
        }
    }
}
