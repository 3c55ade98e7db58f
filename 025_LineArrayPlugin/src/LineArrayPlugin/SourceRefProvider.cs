/*
 * GetSourceRef builds a fresh ZoneAreasRef on every call and records it in open. A ref takes
 * itself out of open through its Disposed event, so open only ever lists live refs. Editors are
 * opened through BeginEdit, the one place that picks a factory. A ref closes an editor when its
 * area leaves the zone or when the ref itself is disposed. OnZonesRemoved disposes every open ref
 * whose zone was reported removed, which tears down that ref's panel and edits. Two calls for the
 * same zone give two independent refs, each with its own panel and edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the area editors of an audience zone for its properties panel: one editor an area
    /// of the zone, from the area factory (Key27), or from the locked-area factory (Key28) for an
    /// area the zone ends (IElement2.IsLocked). The editors follow the areas the zone gains and
    /// loses; the editors of a zone that leaves the project are closed.
    /// </summary>
    internal class SourceRefProvider : ISourceRefProvider
    {
        private readonly IItemCollection2<IItemContainer> audienceZones;
        private readonly IEditTransactionFactory areaFactory;
        private readonly IEditTransactionFactory lockedAreaFactory;
        private readonly List<ZoneAreasRef> open = new List<ZoneAreasRef>();

        public SourceRefProvider(IItemCollection2<IItemContainer> audienceZones, IEditTransactionFactory areaFactory, IEditTransactionFactory lockedAreaFactory)
        {
            Guard.NotNull(audienceZones, "audienceZones");
            Guard.NotNull(areaFactory, "areaFactory");
            Guard.NotNull(lockedAreaFactory, "lockedAreaFactory");
            this.audienceZones = audienceZones;
            this.areaFactory = areaFactory;
            this.lockedAreaFactory = lockedAreaFactory;
            this.audienceZones.Removed += OnZonesRemoved;
        }

        public ISourceRef GetSourceRef(IItemContainer container)
        {
            Guard.NotNull(container, "container");
            var zoneRef = new ZoneAreasRef(container, BeginEdit);
            // The lambda captures this zoneRef, so it removes exactly this instance even while
            // another ref for the same zone stays open.
            zoneRef.Disposed += () => open.Remove(zoneRef);
            open.Add(zoneRef);
            return zoneRef;
        }

        private IEditTransaction BeginEdit(IEditableItem area)
        {
            IElement2 element = area.Payload as IElement2;
            // A null payload, or one that isn't an IElement2, goes to areaFactory. The factory is
            // chosen once, when the editor opens; a later change of IsLocked doesn't swap the
            // editor.
            return element != null && element.IsLocked ? lockedAreaFactory.BeginEdit(area) : areaFactory.BeginEdit(area);
        }

        private void OnZonesRemoved(IEnumerable<IItemContainer> zones)
        {
            // ToList takes a snapshot first. Each Dispose raises Disposed, which removes the ref
            // from open, and enumerating open directly while that happens would throw.
            foreach (ZoneAreasRef zoneRef in open.Where(zoneRef => zones.Contains(zoneRef.Zone)).ToList())
            {
                zoneRef.Dispose();
            }
        }

        /// <summary>The panel of a zone's area editors, stacked top to bottom.</summary>
        private class ZoneAreasPanel : FlowLayoutPanel, Geometry.SourceReference
        {
            public ZoneAreasPanel()
            {
                FlowDirection = FlowDirection.TopDown;
                WrapContents = false;
                AutoScroll = true;
            }
        }

        /// <summary>
        /// The editors of one zone's areas in their panel; disposing it ends every edit and
        /// releases the panel.
        /// </summary>
        private class ZoneAreasRef : ISourceRef
        {
            private readonly Func<IEditableItem, IEditTransaction> beginEdit;
            /// <summary>
            /// Each area maps to its open edit, and the keys double as the set of areas already
            /// shown.
            /// </summary>
            private readonly Dictionary<IEditableItem, IEditTransaction> edits = new Dictionary<IEditableItem, IEditTransaction>();
            private readonly ZoneAreasPanel panel = new ZoneAreasPanel();
            private bool disposed;

            public ZoneAreasRef(IItemContainer zone, Func<IEditableItem, IEditTransaction> beginEdit)
            {
                Zone = zone;
                this.beginEdit = beginEdit;
                // The zone's current children get editors before the subscriptions start; the
                // ContainsKey filter in OnAreasAdded keeps an area reported twice from getting a
                // second editor.
                OnAreasAdded(zone.Children);
                zone.ItemsAdded += OnAreasAdded;
                zone.ItemsRemoved += OnAreasRemoved;
            }

            public event Action Disposed;

            public IItemContainer Zone { get; }

            public Geometry.SourceReference Source => panel;

            public void Dispose()
            {
                // A second Dispose returns here, so Disposed fires once and the panel is disposed
                // once.
                if (disposed)
                {
                    return;
                }
                disposed = true;
                Zone.ItemsAdded -= OnAreasAdded;
                Zone.ItemsRemoved -= OnAreasRemoved;
                // Unsubscribing first keeps area events from opening new editors during teardown.
                // The keys are copied because OnAreasRemoved removes entries from edits as it
                // goes.
                OnAreasRemoved(edits.Keys.ToList());
                panel.Dispose();
                Disposed?.Invoke();
            }

            private void OnAreasAdded(IEnumerable<IEditableItem> areas)
            {
                foreach (IEditableItem area in areas.Where(area => !edits.ContainsKey(area)).ToList())
                {
                    IEditTransaction edit = beginEdit(area);
                    edits.Add(area, edit);
                    // An edit whose Result isn't a Control is still tracked and later disposed; it
                    // just never appears in the panel.
                    Control view = edit.Result as Control;
                    if (view != null)
                    {
                        panel.Controls.Add(view);
                    }
                }
            }

            private void OnAreasRemoved(IEnumerable<IEditableItem> areas)
            {
                foreach (IEditableItem area in areas.ToList())
                {
                    IEditTransaction edit;
                    // Areas with no editor, never added or already removed, are skipped, so
                    // repeated removals do nothing.
                    if (!edits.TryGetValue(area, out edit))
                    {
                        continue;
                    }
                    edits.Remove(area);
                    Control view = edit.Result as Control;
                    if (view != null)
                    {
                        panel.Controls.Remove(view);
                    }
                    edit.Dispose();
                }
            }
        }
    }
}
