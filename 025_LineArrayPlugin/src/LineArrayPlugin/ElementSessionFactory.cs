using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes a rigging's element list (IJobQueue) and each element's gain state in it
    /// (IJobScheduler: an ElementGainLink), sharing the project's undo handler and the cabinet-gain
    /// grouping setting.
    /// </summary>
    [Export]
    internal class ElementSessionFactory : IJobQueue, IJobScheduler
    {
        private readonly UndoRedoHandler undoRedo;
        private readonly IToggleState grouping;

        public ElementSessionFactory(UndoRedoHandler undoRedo, IToggleState grouping)
        {
            this.undoRedo = undoRedo;
            this.grouping = grouping;
        }

        /// <summary>An empty element list whose states update the system through the action.</summary>
        public ElementList Enqueue(Action action, bool immediate, IRequest request)
        {
            return new ElementList(action, immediate, request, this, undoRedo, grouping);
        }

        public IMergeableSession Schedule(IItemModel item, Action action, IRequest request)
        {
            return new ElementGainLink(item, action, request, undoRedo);
        }
    }
}
