/*
 * Keeps a cached maximum height over three item collections and raises LengthChanged only when a
 * recalculation gives a different value. As items enter or leave, each SyncCollection hooks Update
 * onto every item's Owner.Changed or unhooks it again. Update is also hooked to each collection's
 * klaq event, so it recomputes from every item each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The project's greatest height (never below 0): the highest sound source, receiver or
    /// audience-zone corner, as the side projections take it for their top. LengthChanged is
    /// raised when it changes, as items come, go or move.
    /// </summary>
    internal class GlobalMaxHeight : ILengthSource, IDisposable
    {
        private readonly SyncCollection<ISectionItem> soundSources;
        private readonly SyncCollection<IItemContainer> audienceZones;
        private readonly SyncCollection<IPlacedItem> receivers;
        private double length;

        public GlobalMaxHeight(IItemCollection2<ISectionItem> soundSourceCollection, IItemCollection2<IItemContainer> audienceZoneCollection, IItemCollection2<IPlacedItem> receiverCollection)
        {
            soundSources = new SyncCollection<ISectionItem>(soundSourceCollection, (item, changed) => item.Owner.Changed += Update, (item, changed) => item.Owner.Changed -= Update);
            audienceZones = new SyncCollection<IItemContainer>(audienceZoneCollection, (item, changed) => item.Owner.Changed += Update, (item, changed) => item.Owner.Changed -= Update);
            receivers = new SyncCollection<IPlacedItem>(receiverCollection, (item, changed) => item.Owner.Changed += Update, (item, changed) => item.Owner.Changed -= Update);
            soundSources.klaq += Update;
            audienceZones.klaq += Update;
            receivers.klaq += Update;
            length = Calculate();
        }

        public event Action LengthChanged;

        public double Length => length;

        public void Dispose()
        {
            soundSources.Dispose();
            audienceZones.Dispose();
            receivers.Dispose();
        }

        private double Calculate()
        {
            // Sources and receivers give one point each, their Owner's wdlw of Point3D.qbyr().
            // Zones give every ekyg point of every shape, each passed through the zone Owner's
            // wdlw.
            IEnumerable<Point3D> points = soundSources.Items.Select(source => source.Owner.wdlw(Point3D.qbyr()))
                .Concat(receivers.Items.Select(receiver => receiver.Owner.wdlw(Point3D.qbyr())))
                .Concat(audienceZones.Items.SelectMany(zone => zone.Shapes.SelectMany(loop => loop.ekyg).Select(zone.Owner.wdlw)));
            // A single 0 joins the heights before Max, so an empty project gives 0, and points at
            // Z -2 and -5 also give 0.
            return points.Select(point => point.Z).Concat(Enumerable.Repeat(0.0, 1)).Max();
        }

        private void Update()
        {
            double value = Calculate();
            // Exact comparison: LengthChanged is raised only when the value really changes.
            if (value != length)
            {
                length = value;
                EventHelper.Raise(LengthChanged);
            }
        }
    }
}
