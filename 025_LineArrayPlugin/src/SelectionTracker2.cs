/*
 * Presents a source item collection filtered by a selection. When the selection's value is the
 * same object as some item's payload, only that item is shown; otherwise all source items are
 * shown. Items is kept current, and changes in the source or the selection become Added and
 * Removed events that carry only the difference subscribers must apply. isFiltered records which
 * mode is active and decides how each source event is forwarded. Initialize runs in the
 * constructor, before anyone can subscribe, so its first Added event reaches no handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class SelectionTracker2<T> : IItemCollection2<T> where T : class, IPayloadHolder
    {
        private readonly IObjectCollection selection;
        private readonly IItemCollection2<T> source;
        private IEnumerable<T> items;
        /// <summary>
        /// True while exactly one selected item is shown instead of the whole source.
        /// </summary>
        private bool isFiltered;
        private Action<IEnumerable<T>> added;
        private Action<IEnumerable<T>> removed;

        public SelectionTracker2(IItemCollection2<T> source, IObjectCollection selection)
        {
            this.source = source;
            this.source.Added += new Action<IEnumerable<T>>(OnSourceAdded);
            this.source.Removed += new Action<IEnumerable<T>>(OnSourceRemoved);
            this.selection = selection;
            this.selection.ValueChanged += new Action<object>(OnSelectionChanged);
            Initialize();
        }

        public IEnumerable<T> Items
        {
            get
            {
                return items;
            }
        }

        public event Action<IEnumerable<T>> Added
        {
            add
            {
                Action<IEnumerable<T>> a = added;
                Action<IEnumerable<T>> b;
                do
                {
                    b = a;
                    Action<IEnumerable<T>> c = (Action<IEnumerable<T>>)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<IEnumerable<T>>>(ref added, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action<IEnumerable<T>> a = added;
                Action<IEnumerable<T>> b;
                do
                {
                    b = a;
                    Action<IEnumerable<T>> c = (Action<IEnumerable<T>>)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<IEnumerable<T>>>(ref added, c, b);
                }
                while (a != b);
            }
        }

        public event Action<IEnumerable<T>> Removed
        {
            add
            {
                Action<IEnumerable<T>> a = removed;
                Action<IEnumerable<T>> b;
                do
                {
                    b = a;
                    Action<IEnumerable<T>> c = (Action<IEnumerable<T>>)Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<IEnumerable<T>>>(ref removed, c, b);
                }
                while (a != b);
            }
            remove
            {
                Action<IEnumerable<T>> a = removed;
                Action<IEnumerable<T>> b;
                do
                {
                    b = a;
                    Action<IEnumerable<T>> c = (Action<IEnumerable<T>>)Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange<Action<IEnumerable<T>>>(ref removed, c, b);
                }
                while (a != b);
            }
        }

        private void Initialize()
        {
            isFiltered = HasSelected();
            if (isFiltered)
            {
                ShowSelected();
                return;
            }
            ShowAll();
        }

        private void ShowSelected()
        {
            var item = GetSelected();
            items = new List<T>
            {
                item
            };
            RaiseAdded(items);
        }

        private void ClearItems()
        {
            // The old items are copied before items is replaced, so subscribers receive the list
            // as it was.
            var previous = items.ToList();
            items = new List<T>();
            RaiseRemoved(previous);
        }

        private void ShowAll()
        {
            // Stores the object returned by the source's Items rather than a copy of it.
            items = source.Items;
            RaiseAdded(source.Items);
        }

        private void OnSourceAdded(IEnumerable<T> newItems)
        {
            // While filtered, new source items stay hidden, so nothing is forwarded.
            if (isFiltered)
            {
                return;
            }
            RaiseAdded(newItems);
        }

        private void OnSourceRemoved(IEnumerable<T> oldItems)
        {
            if (!isFiltered)
            {
                RaiseRemoved(oldItems);
                return;
            }
            // Removing the selected item ends the filter. The shown item is announced as removed,
            // and then every remaining source item is announced as added. Other removals while
            // filtered are ignored because those items were never shown.
            if (oldItems.Any(IsSelectedValue))
            {
                isFiltered = false;
                ClearItems();
                ShowAll();
            }
        }

        private void OnSelectionChanged(object value)
        {
            // There are four cases by old and new mode. Filtered to filtered swaps the shown item.
            // Unfiltered to filtered removes everything except the selection. Filtered to
            // unfiltered adds back everything except the item already shown. Unfiltered to
            // unfiltered does nothing.
            var wasFiltered = isFiltered;
            isFiltered = HasSelected();

            if (wasFiltered && isFiltered)
            {
                ClearItems();
                ShowSelected();
                return;
            }
            T selected;
            if (!wasFiltered && isFiltered)
            {
                selected = GetSelected();
                var others = source.Items.Where(delegate (T item)
                {
                    // Items are compared by payload reference, so the selected item is not
                    // reported as removed; with sources A, B and C and B selected, Removed carries
                    // A and C only.
                    return !(item.Payload == selected.Payload);
                }).ToList();
                items = new List<T>
                {
                    selected
                };
                RaiseRemoved(others);
                return;
            }
            if (wasFiltered && !isFiltered)
            {
                // Computed before items is reassigned, because IsNotShown compares against the
                // first element of the old filtered list.
                var hidden = source.Items.Where(IsNotShown).ToList();
                items = source.Items;
                RaiseAdded(hidden);
            }
        }

        private void RaiseAdded(IEnumerable<T> changedItems)
        {
            var handler = added;
            if (handler != null)
            {
                handler(changedItems);
            }
        }

        private void RaiseRemoved(IEnumerable<T> changedItems)
        {
            var handler = removed;
            if (handler != null)
            {
                handler(changedItems);
            }
        }

        private bool HasSelected()
        {
            // Because the payload is compared with the selection value as object, the match is by
            // reference equality.
            return source.Items.Any(MatchesSelection);
        }

        private T GetSelected()
        {
            // First throws if nothing matches; every caller reaches this only after HasSelected
            // has just returned true.
            return source.Items.First(IsSelectionOf);
        }

        public Waveform Kind
        {
            get
            {
                return source.Kind;
            }
        }

        public void Refresh()
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException();
        }

        private bool IsSelectedValue(T item)
        {
            return item.Payload == selection.Value;
        }

        private bool IsNotShown(T item)
        {
            // Depends on items still holding the single filtered item when this is called.
            return !(item.Payload == items.First().Payload);
        }

        private bool MatchesSelection(T item)
        {
            return item.Payload == selection.Value;
        }

        private bool IsSelectionOf(T item)
        {
            return item.Payload == selection.Value;
        }
    }
}
