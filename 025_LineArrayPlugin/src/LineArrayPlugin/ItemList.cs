using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// An indexed list of a system definition's model; the count is also vdhk, the item at an
    /// index also get_vdhk(index).
    /// </summary>
    internal class ItemList<T> : IEnumerable<T>
    {
        private readonly List<T> items;

        public ItemList()
            : this(new List<T>())
        {
        }

        /// <summary>A list over the given items: changes through it reach that list.</summary>
        protected ItemList(List<T> items)
        {
            this.items = items;
        }

        public int Count => items.Count;

        public int vdhk => Count;

        public T this[int index] => items[index];

        public T get_vdhk(int index)
        {
            return items[index];
        }

        protected void Set(int index, T item)
        {
            items[index] = item;
        }

        public void Add(T item)
        {
            items.Add(item);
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

    /// <summary>
    /// An ItemList whose items are found by name (Find, also uskh); null when no item has it.
    /// </summary>
    internal class NamedItemList<T> : ItemList<T>
    {
        private readonly Func<T, string> nameOf;

        public NamedItemList(Func<T, string> nameOf)
        {
            this.nameOf = nameOf;
        }

        public T Find(string name)
        {
            return this.FirstOrDefault(item => nameOf(item) == name);
        }

        public T uskh(string name)
        {
            return Find(name);
        }

        /// <summary>The item with the name (as Find); null when none has it.</summary>
        public T GetByKey(string name)
        {
            return Find(name);
        }

        /// <summary>The index of the first item with the name, or -1.</summary>
        public int IndexOfKey(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (nameOf(this[i]) == name)
                    return i;
            }
            return -1;
        }
    }
}
