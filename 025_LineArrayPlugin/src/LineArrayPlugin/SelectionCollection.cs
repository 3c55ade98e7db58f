/*
 * Guards the base store's Add, Remove and Clear with one flag. The `new` methods and the explicit
 * IObjectCollection methods both lead to the same checks. LockChanged fires only when the flag
 * actually flips.
 */
using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The selected object that can be locked: while IsLocked is set, adding, removing or
    /// clearing leaves the selection as it is.
    /// </summary>
    internal class SelectionCollection : StateStoreImpl, ILockable
    {
        private bool isLocked;

        public event Action LockChanged;

        public bool IsLocked
        {
            get
            {
                return isLocked;
            }

            set
            {
                if (isLocked == value)
                {
                    return;
                }
                isLocked = value;
                EventHelper.Raise(LockChanged);
            }
        }

        /// <summary>
        /// Hiding with `new` applies only when the caller's static type is SelectionCollection; a
        /// call through a StateStoreImpl reference reaches base.Add directly.
        /// </summary>
        public new void Add(object item)
        {
            if (!isLocked)
            {
                base.Add(item);
            }
        }

        public new void Remove(object item)
        {
            if (!isLocked)
            {
                base.Remove(item);
            }
        }

        public new void Clear()
        {
            if (!isLocked)
            {
                base.Clear();
            }
        }

        /// <summary>
        /// Calls made through the interface land here and are routed to the lock-checked methods
        /// above.
        /// </summary>
        void IObjectCollection.Add(object item)
        {
            Add(item);
        }

        void IObjectCollection.Remove(object item)
        {
            Remove(item);
        }

        void IObjectCollection.Clear()
        {
            Clear();
        }
    }
}
