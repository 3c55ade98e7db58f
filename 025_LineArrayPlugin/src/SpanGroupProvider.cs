/*
 * Creates and caches one span grouper per editable item, using the solver of the container that
 * holds the item. It listens to the container collection and to each container's ItemsRemoved
 * event, both for containers present at construction and for those added later. When an item is
 * removed, it disposes and forgets that item's grouper; removing a container does the same for all
 * of its children.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Utils;

namespace LineArrayPlugin
{
    [Export]
    class SpanGroupProvider : IChildFactory
    {
        private readonly IItemCollection2<IItemContainer> containers;

        private readonly IExtentSource extentSource;

        private Dictionary<IEditableItem, IMonitor> groups = new Dictionary<IEditableItem, IMonitor>();

        public SpanGroupProvider(IItemCollection2<IItemContainer> containerCollection, IExtentSource extent)
        {
            containers = containerCollection;
            extentSource = extent;
            Subscribe(containers.Items);
            containers.Removed += OnContainersRemoved;
            containers.Added += Subscribe;
        }

        private void OnContainersRemoved(IEnumerable<IItemContainer> removed)
        {
            foreach (var i in removed)
            {
                OnItemsRemoved(i.Children);
            }
        }

        private void Subscribe(IEnumerable<IItemContainer> added)
        {
            foreach (var i in added)
            {
                i.ItemsRemoved += OnItemsRemoved;
            }
        }

        private void OnItemsRemoved(IEnumerable<IEditableItem> removed)
        {
            foreach (var i in removed.Where(IsTracked))
            {
                // Dispose runs before the entry is dropped so the grouper can detach its event
                // handlers while it is still reachable here.
                groups[i].Dispose();
                groups.Remove(i);
            }
        }

        public IMonitor CreateChild(IEditableItem item)
        {
            if (groups.ContainsKey(item))
            {
                return groups[item];
            }

            // An item that no container holds yields null and nothing is cached, so a later call
            // searches again.
            var container = containers.Items.FirstOrDefault(i => i.Children.Contains(item));
            if (container == null)
            {
                return null;
            }

            var group = CreateGroup(item, container.Owner, extentSource);
            groups[item] = group;
            return group;
        }

        /// <summary>
        /// This method is virtual, so a subclass can supply a different monitor; CreateChild caches
        /// whatever it returns.
        /// </summary>
        public virtual IMonitor CreateGroup(IEditableItem item, DefaultSolver solver, IExtentSource extent)
        {
            return new SpanGrouper(item, extent, solver);
        }

        private bool IsTracked(IEditableItem item)
        {
            return groups.ContainsKey(item);
        }
    }
}
