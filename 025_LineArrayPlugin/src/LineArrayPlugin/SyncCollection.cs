/*
 * Mirrors a live item collection into a private list, keeping it in step with the source's Added
 * and Removed batches. The constructor subscribes to both events first, then adds the items
 * already present, calling onAdded for each without raising CollectionChanged. Each later batch
 * updates the list, calls the matching callback per item, then raises CollectionChanged once.
 * Dispose unsubscribes and calls onRemoved for every item still held, again without raising the
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Follows a live item collection: hands every present item, and each one added later, to
    /// onAdded, each removed one to onRemoved, and raises CollectionChanged (also named klaq)
    /// whenever the set changed. Both callbacks get the Action that raises CollectionChanged, to
    /// hook to the item's own change events. Dispose stops following.
    /// </summary>
    internal class SyncCollection<T> : IDisposable where T : IPayloadHolder
    {
        private readonly IItemCollection2<T> source;
        private readonly Action<T, Action> onAdded;
        private readonly Action<T, Action> onRemoved;
        private readonly List<T> items = new List<T>();
        private Action collectionChanged;

        public SyncCollection(IItemCollection2<T> source)
            : this(source, null, null)
        {
        }

        public SyncCollection(IItemCollection2<T> source, Action<T, Action> onAdded, Action<T, Action> onRemoved)
        {
            this.source = source ?? throw new ArgumentNullException("source");
            this.onAdded = onAdded;
            this.onRemoved = onRemoved;
            this.source.Added += OnAdded;
            this.source.Removed += OnRemoved;
            foreach (T item in source.Items)
            {
                Add(item);
            }
        }

        public event Action CollectionChanged
        {
            add { collectionChanged += value; }
            remove { collectionChanged -= value; }
        }

        public event Action klaq
        {
            add { collectionChanged += value; }
            remove { collectionChanged -= value; }
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate it while later batches change the list.
        /// </summary>
        public IEnumerable<T> Items => items.ToList();

        public void Dispose()
        {
            source.Added -= OnAdded;
            source.Removed -= OnRemoved;
            foreach (T item in items)
            {
                onRemoved?.Invoke(item, RaiseChanged);
            }
            items.Clear();
        }

        private void OnAdded(IEnumerable<T> added)
        {
            // There is no duplicate check: an item reported twice is held twice and handed to
            // onAdded twice.
            foreach (T item in added)
            {
                Add(item);
            }
            RaiseChanged();
        }

        private void OnRemoved(IEnumerable<T> removed)
        {
            foreach (T item in removed)
            {
                // Only items this collection holds reach onRemoved. The event still fires once for
                // the batch even when no item matched.
                if (items.Remove(item))
                {
                    onRemoved?.Invoke(item, RaiseChanged);
                }
            }
            RaiseChanged();
        }

        private void Add(T item)
        {
            items.Add(item);
            onAdded?.Invoke(item, RaiseChanged);
        }

        private void RaiseChanged()
        {
            collectionChanged?.Invoke();
        }
    }

    /// <summary>
    /// Makes SyncCollections.
    /// </summary>
    internal static class TrackedCollections
    {
        /// <summary>
        /// Tracks with no callbacks, so it only mirrors the items and raises CollectionChanged once
        /// per batch.
        /// </summary>
        public static SyncCollection<T> xojf<T>(IItemCollection2<T> source) where T : IPayloadHolder
        {
            return new SyncCollection<T>(source);
        }
    }
}
