using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A set of items whose changes are batched: Add and Remove change the set at once, and Flush
    /// (also Commit) raises ItemsRemoved, then ItemsAdded, with what changed since the last flush.
    /// An item added and removed again within one batch is not reported.
    /// </summary>
    internal class ConnectorGroup<T, TSet> : IEnumerable<T> where TSet : ICollection<T>, new()
    {
        private readonly TSet items = new TSet();
        private readonly List<T> added = new List<T>();
        private readonly List<T> removed = new List<T>();

        public event Action<IEnumerable<T>> ItemsAdded;

        public event Action<IEnumerable<T>> ItemsRemoved;

        public int Count => items.Count;

        public void Add(T item)
        {
            items.Add(item);
            if (!removed.Remove(item))
                added.Add(item);
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
                return false;
            if (!added.Remove(item))
                removed.Add(item);
            return true;
        }

        public void Flush()
        {
            var gone = removed.ToList();
            var come = added.ToList();
            removed.Clear();
            added.Clear();
            if (gone.Count > 0)
                ItemsRemoved?.Invoke(gone);
            if (come.Count > 0)
                ItemsAdded?.Invoke(come);
        }

        public void Commit()
        {
            Flush();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
