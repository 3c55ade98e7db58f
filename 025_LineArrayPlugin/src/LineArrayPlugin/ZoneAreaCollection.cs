/*
 * Flattens the children of every followed zone into one area collection and re-raises area changes
 * as Added and Removed batches. followed lists the zones whose ItemsAdded and ItemsRemoved events
 * are subscribed. Items reads their children afresh on every access, and empty batches are never
 * raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The audience areas of the zones shown (IItemCollection2&lt;IEditableItem&gt;, the areas'
    /// profiles, segments and level lines follow it): the children of each zone, kept in step with
    /// the zones added and removed and with the areas each zone adds and removes.
    /// </summary>
    internal class ZoneAreaCollection : IItemCollection2<IEditableItem>
    {
        private readonly IItemCollection2<IItemContainer> zones;
        private readonly List<IItemContainer> followed = new List<IItemContainer>();

        public ZoneAreaCollection(IItemCollection2<IItemContainer> zones)
        {
            this.zones = zones;
            zones.Added += OnZonesAdded;
            zones.Removed += OnZonesRemoved;
            // Zones present at construction are followed without raising Added, since nothing can
            // have subscribed yet.
            Follow(zones.Items);
        }

        public event Action<IEnumerable<IEditableItem>> Added;

        public event Action<IEnumerable<IEditableItem>> Removed;

        public IEnumerable<IEditableItem> Items => followed.SelectMany(zone => zone.Children).ToList();

        public Waveform Kind => zones.Kind;

        /// <summary>Reports every area removed, then added again.</summary>
        public void Refresh()
        {
            // Items is read once, so both batches carry the same areas; subscribers see the whole
            // Removed batch before the whole Added batch.
            List<IEditableItem> items = Items.ToList();
            OnAreasRemoved(items);
            OnAreasAdded(items);
        }

        private void OnZonesAdded(IEnumerable<IItemContainer> added)
        {
            List<IItemContainer> list = added.ToList();
            // The new zones are followed before Added is raised, so a handler that reads Items
            // already sees their areas.
            Follow(list);
            OnAreasAdded(list.SelectMany(zone => zone.Children).ToList());
        }

        private void OnZonesRemoved(IEnumerable<IItemContainer> removed)
        {
            // Only followed zones are handled, so a repeated removal raises nothing. Each zone is
            // unsubscribed before Removed fires.
            List<IItemContainer> list = removed.Where(followed.Contains).ToList();
            foreach (IItemContainer zone in list)
            {
                zone.ItemsAdded -= OnAreasAdded;
                zone.ItemsRemoved -= OnAreasRemoved;
                followed.Remove(zone);
            }
            OnAreasRemoved(list.SelectMany(zone => zone.Children).ToList());
        }

        private void Follow(IEnumerable<IItemContainer> added)
        {
            foreach (IItemContainer zone in added)
            {
                zone.ItemsAdded += OnAreasAdded;
                zone.ItemsRemoved += OnAreasRemoved;
                followed.Add(zone);
            }
        }

        private void OnAreasAdded(IEnumerable<IEditableItem> areas)
        {
            if (areas.Any())
            {
                Added?.Invoke(areas);
            }
        }

        private void OnAreasRemoved(IEnumerable<IEditableItem> areas)
        {
            if (areas.Any())
            {
                Removed?.Invoke(areas);
            }
        }
    }
}
