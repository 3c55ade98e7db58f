/*
 * Keeps one linked line per placed item in step with the item collection, and shows or hides all
 * of those lines in the host as a group. The constructor links the items already present and then
 * subscribes to Added and Removed, so later items take the same path. IsSelected decides whether
 * new lines go to the host, and when it changes it adds or removes every tracked line.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;

    internal class AudienceAreaCollection : IToggleB
    {
        readonly ChildrenHost host;
        readonly IItemCollection2<IPlacedItem> placedItems;
        readonly IPortLinker portLinker;
        /// <summary>
        /// Starts true, so the lines for items present at construction are added to the host at
        /// once.
        /// </summary>
        bool isSelected = true;
        /// <summary>
        /// Keyed by placed item. Add throws on an item that is already present, and lookups during
        /// removal throw for an unknown item.
        /// </summary>
        Dictionary<IPlacedItem, IItemMirror> lines = new Dictionary<IPlacedItem, IItemMirror>();

        public AudienceAreaCollection(ChildrenHost childrenHost, IItemCollection2<IPlacedItem> items, IPortLinker linker)
        {
            host = childrenHost;
            placedItems = items;
            portLinker = linker;

            OnItemsAdded(placedItems.Items);
            placedItems.Added += OnItemsAdded;
            placedItems.Removed += OnItemsRemoved;
        }

        void OnItemsRemoved(IEnumerable<IPlacedItem> items)
        {
            // Lines are fetched before the dictionary entries are dropped below, because GetLine
            // reads them from the dictionary.
            List<IItemMirror> shapes = items.Select(GetLine).ToList();
            host.RemoveItems(shapes.Select(shape => shape.Surface));

            foreach (IPlacedItem item in items)
                lines.Remove(item);
        }

        void OnItemsAdded(IEnumerable<IPlacedItem> items)
        {
            List<IItemMirror> shapes = new List<IItemMirror>();

            foreach (IPlacedItem item in items)
            {
                IItemMirror line = portLinker.LinkPorts(item, host.Context);
                lines.Add(item, line);
                shapes.Add(line);
            }

            // While hidden, lines are still recorded so that a later switch to selected can show
            // them.
            if (shapes.Any() && isSelected)
                host.AddItems(shapes);
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                    return;

                isSelected = value;

                if (isSelected)
                {
                    host.AddItems(lines.Values);
                    return;
                }

                host.RemoveItems(lines.Values.Select(n => n.Surface));
            }
        }

        IItemMirror GetLine(IPlacedItem item)
        {
            return lines[item];
        }
    }

}
