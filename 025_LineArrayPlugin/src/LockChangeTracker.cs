/*
 * Clears a lock when the locked object disappears. The tracker listens to the Removed events of
 * four item collections, and for each removed item whose Payload equals lockable.Value it sets
 * lockable.IsLocked to false. It only ever unlocks, and it subscribes once, in the constructor,
 * after all arguments are checked.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// The MEF Export attribute lets the composition container supply this tracker as a part.
    /// </summary>
    [Export]
    class LockChangeTracker : ChangeTracker
    {
        public LockChangeTracker(IItemCollection2<IItemContainer> containers,

            IItemCollection2<ISectionItem> sections,
            IItemCollection2<IPlacedItem> placedItems,
            IItemCollection2<ILabelItem> labelItems,
            ILockable lockable)
        {
            Guard.NotNull(containers);
            Guard.NotNull(sections);
            Guard.NotNull(placedItems);
            Guard.NotNull(labelItems);
            Guard.NotNull(lockable);

            this.containers = containers;
            this.sections = sections;
            this.lockable = lockable;
            this.placedItems = placedItems;
            this.labelItems = labelItems;
            Subscribe();
        }

        void Subscribe()
        {
            containers.Removed += this.OnRemoved;
            sections.Removed += this.OnRemoved;
            placedItems.Removed += this.OnRemoved;
            labelItems.Removed += this.OnRemoved;
        }


        /// <summary>
        /// There are four overloads so that each typed Removed event has a matching handler; all of
        /// them pass their batch to UnlockRemoved through IEnumerable covariance.
        /// </summary>
        void OnRemoved(IEnumerable<IItemContainer> removed)
        {
            this.UnlockRemoved(removed);
        }


        void OnRemoved(IEnumerable<ISectionItem> removed)
        {
            this.UnlockRemoved(removed);
        }


        void OnRemoved(IEnumerable<IPlacedItem> removed)
        {
            this.UnlockRemoved(removed);
        }


        void OnRemoved(IEnumerable<ILabelItem> removed)
        {
            this.UnlockRemoved(removed);
        }

        void UnlockRemoved(IEnumerable<IPayloadHolder> removed)
        {
            foreach (IPayloadHolder item in removed)
            {
                // Several removed items may match; the outcome is the same, and the lock ends up
                // off.
                if (item.Payload == lockable.Value)
                {
                    lockable.IsLocked =
                      false;
                }
            }
        }

        readonly IItemCollection2<IItemContainer> containers;
        readonly ILockable lockable;
        readonly IItemCollection2<ISectionItem> sections;
        readonly IItemCollection2<IPlacedItem> placedItems;
        readonly IItemCollection2<ILabelItem> labelItems;
    }
}
