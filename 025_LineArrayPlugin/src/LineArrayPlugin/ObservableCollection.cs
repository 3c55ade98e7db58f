/*
 * Wraps a list and raises batch events. Add, AddRange, Remove and Clear change the list first and
 * then raise an event with the items affected. Watching item property changes is off until the
 * first Start, which Build, cmkb and GetItems also call. From then on, every
 * INotifyPropertyChanged item already present or added later is subscribed, and it is unsubscribed
 * when removed. The events pkcq, pkcn, ItemPropertiesChanged, PosesChanged and PropertiesChanged
 * are aliases that add to and remove from the three underlying events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A live collection of a document's model items (elements, poses, coefficients): adding and
    /// removing raise ItemsAdded/ItemsRemoved; once started (Start, Build, cmkb or GetItems), a
    /// property change of an item that notifies is raised as ItemsChanged with the item and its
    /// arguments.
    /// </summary>
    internal class ObservableCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();
        /// <summary>
        /// Once true, watching stays true: nothing turns it off.
        /// </summary>
        private bool watching;

        public ObservableCollection()
        {
        }

        public ObservableCollection(IEnumerable<T> initial)
        {
            // Items given here raise no ItemsAdded, and they are watched only once Start is
            // called.
            items.AddRange(initial);
        }

        public event Action<IEnumerable<T>> ItemsAdded;

        public event Action<IEnumerable<T>> ItemsRemoved;

        public event Action<IEnumerable<Tuple<T, PropertyChangedEventArgs>>> ItemsChanged;

        /// <summary>
        /// Subscribing through pkcq is the same as subscribing to ItemsAdded, so a handler added
        /// through both is called twice for each add.
        /// </summary>
        public event Action<IEnumerable<T>> pkcq
        {
            add { ItemsAdded += value; }
            remove { ItemsAdded -= value; }
        }

        public event Action<IEnumerable<T>> pkcn
        {
            add { ItemsRemoved += value; }
            remove { ItemsRemoved -= value; }
        }

        public event Action<IEnumerable<Tuple<T, PropertyChangedEventArgs>>> ItemPropertiesChanged
        {
            add { ItemsChanged += value; }
            remove { ItemsChanged -= value; }
        }

        public event Action<IEnumerable<Tuple<T, PropertyChangedEventArgs>>> PosesChanged
        {
            add { ItemsChanged += value; }
            remove { ItemsChanged -= value; }
        }

        public event Action<IEnumerable<Tuple<T, PropertyChangedEventArgs>>> PropertiesChanged
        {
            add { ItemsChanged += value; }
            remove { ItemsChanged -= value; }
        }

        public int Count => items.Count;

        /// <summary>
        /// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException, just as the list
        /// itself does.
        /// </summary>
        public T this[int index] => items[index];

        /// <summary>The items, the collection started (as the scene controller reads its poses).</summary>
        public IEnumerable<T> GetItems()
        {
            Start();
            // Returns a copy, so changes the caller makes to it do not reach the collection, and
            // later additions do not show up in it.
            return items.ToList();
        }

        /// <summary>The items as they are now, in a list of their own.</summary>
        public IList<T> Snapshot()
        {
            return items.ToList();
        }

        public void Start()
        {
            // This guard stops a second Start from subscribing each item again, which would raise
            // ItemsChanged twice for every change.
            if (watching)
                return;
            watching = true;
            foreach (var item in items)
                Watch(item);
        }

        public void Build()
        {
            Start();
        }

        public void cmkb()
        {
            Start();
        }

        public void Add(T item)
        {
            AddRange(new[] { item });
        }

        public void AddRange(IEnumerable<T> added)
        {
            // The input is materialised once, so a lazy sequence is enumerated only once. An empty
            // input changes nothing and raises nothing.
            var list = added.ToList();
            if (list.Count == 0)
                return;
            // Duplicates are kept. An item added twice while watching is subscribed twice, so each
            // of its changes raises ItemsChanged twice until both copies are removed.
            items.AddRange(list);
            if (watching)
                foreach (var item in list)
                    Watch(item);
            ItemsAdded?.Invoke(list);
        }

        public bool Remove(T item)
        {
            // List.Remove takes only the first occurrence. An item that is not present returns
            // false and raises no event.
            if (!items.Remove(item))
                return false;
            if (watching)
                Unwatch(item);
            ItemsRemoved?.Invoke(new[] { item });
            return true;
        }

        public void Clear()
        {
            // The items are copied before clearing so the ItemsRemoved event can still list them.
            var removed = items.ToList();
            if (removed.Count == 0)
                return;
            items.Clear();
            if (watching)
                foreach (var item in removed)
                    Unwatch(item);
            ItemsRemoved?.Invoke(removed);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // This enumerates the live list, so adding or removing during a foreach throws
            // InvalidOperationException; GetItems and Snapshot return copies that avoid this.
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Watch(T item)
        {
            if (item is INotifyPropertyChanged notifying)
                notifying.PropertyChanged += OnItemPropertyChanged;
        }

        private void Unwatch(T item)
        {
            if (item is INotifyPropertyChanged notifying)
                notifying.PropertyChanged -= OnItemPropertyChanged;
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sender that is not a T is ignored. Each property change raises its own batch
            // holding one item.
            if (sender is T item)
                ItemsChanged?.Invoke(new[] { Tuple.Create(item, e) });
        }
    }
}
