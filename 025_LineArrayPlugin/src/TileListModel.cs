/*
 * Holds small data types and a MEF-exported factory that gives each container a TileListModel. The
 * model renders the container into a zone and mirrors the zone layout's connections as
 * ObservableModel items, one per connection in order. On each change notification it updates items
 * in place, trims surplus items and appends missing ones, raising Removed and Added with the
 * affected items. Dispose detaches the change handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class CredentialData
    {
        private readonly DragPhase phase;

        private readonly string name;

        private readonly string value;

        public CredentialData(
            DragPhase phase,
            string name,
            string value)
        {
            this.phase = phase;
            this.name = name;
            this.value = value;
        }

        public DragPhase Kind => phase;

        public string Name => name;

        public string Value => value;
    }

    internal class TilePlacement : Geometry.BoxItem
    {
        private int index;

        private Point3D size;

        private double left;

        private double top;

        public TilePlacement(
            int index,
            Point3D size,
            double left,
            double top)
        {
            Index = index;
            Size = size;
            Left = left;
            Top = top;
        }

        public int Index
        {
            get { return index; }
            private set { index = value; }
        }

        public Point3D Size
        {
            get { return size; }
            private set { size = value; }
        }

        public double Left
        {
            get { return left; }
            private set { left = value; }
        }

        public double Top
        {
            get { return top; }
            private set { top = value; }
        }
    }

    [System.ComponentModel.Composition.Export]
    internal class CredentialListFactory : IConnector2
    {
        private readonly IRenderer renderer;

        public CredentialListFactory(
            IRenderer renderer)
        {
            this.renderer = renderer;
        }
        public IItemCollection Connect(
            IItemContainer container)
        {
            // Each call creates a new list model sharing the injected renderer.
            return new TileListModel(container, renderer);
        }
    }

    internal class TileListModel : IItemCollection, IDisposable
    {
        private readonly AudienceZoneBase zone;

        private List<ObservableModel> items;

        public TileListModel(
            IItemContainer container,
            IRenderer renderer)
        {
            zone = renderer.Render(container);
            // Subscribed before the initial build, and detached in Dispose.
            zone.Layout.xufj += OnConnectionsChanged;
            Rebuild();
        }

        private void Rebuild()
        {
            items = new List<ObservableModel>();
            foreach (var connection in zone.Layout.uvep())
            {
                AddItem(connection);
            }
        }

        private void AddItem(Connection connection)
        {
            var it = new ObservableModel();
            Update(it, connection);
            items.Add(it);
        }

        /// <summary>
        /// Reconciles items with the current connections by position. For example, 5 items and 3
        /// connections update three items, then remove and report the last two. With 2 items and 4
        /// connections, two items are updated and two new ones are added and reported.
        /// </summary>
        private void OnConnectionsChanged()
        {
            UpdateAll(zone.Layout.Connections);
            Truncate(zone.Layout.Connections.Count());
            AppendNew(zone.Layout.Connections);
        }

        private void Update(
            ObservableModel item,
            Connection connection)
        {
            // The item takes its position from the first node and carries both nodes, plus each
            // node's xpxm as Elements and Barriers.
            item.Position = new Point2D(connection.FirstNode.X, connection.FirstNode.Y);
            item.Elements = connection.FirstNode.xpxm;
            item.Barriers = connection.SecondNode.xpxm;
            item.Data = connection.FirstNode;
            item.Tag = connection.SecondNode;
        }

        private void UpdateAll(List<Connection> connections)
        {
            for (var i = 0; i < Math.Min(items.Count, connections.Count); i++)
            {
                Update(items[i], connections[i]);
            }
        }

        private void Truncate(int count)
        {
            if (items.Count <= count)
            {
                return;
            }

            // The removed items are copied out before RemoveRange, so the Removed event still
            // receives them.
            var list = items.Skip(count).Take(items.Count - count)
                           .ToList();
            items.RemoveRange(count, items.Count - count);
            RaiseRemoved(list);
        }

        private void AppendNew(List<Connection> connections)
        {
            var count = items.Count;
            for (var i = items.Count; i < connections.Count; i++)
            {
                AddItem(connections[i]);
            }

            // Raised even when nothing was appended, with an empty sequence. The sequence is a
            // deferred Skip over items, so it reflects the list at the time it is enumerated.
            RaiseAdded(items.Skip(count));
        }

        private void RaiseRemoved(IEnumerable<IContentItem> removed)
        {
            Removed?.Invoke(removed);
        }

        private void RaiseAdded(IEnumerable<IContentItem> added)
        {
            Added?.Invoke(added);
        }

        public IEnumerable<IContentItem> Items => items;

        public event Action<IEnumerable<IContentItem>> Added;

        public event Action<IEnumerable<IContentItem>> Removed;

        public void Dispose()
        {
            zone.Layout.xufj -= OnConnectionsChanged;
        }
    }
}
