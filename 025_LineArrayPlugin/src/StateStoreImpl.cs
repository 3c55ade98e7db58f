using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Holds one current object (a selection or a state): Add makes an item the value, Remove
    /// clears it when it is that item, and every change raises ValueChanged with the new value.
    /// </summary>
    internal class StateStoreImpl : IObjectCollection
    {
        private object value;

        public object Value
        {
            get { return value; }
        }

        public event Action<object> ValueChanged;

        public void Add(object item)
        {
            if (Equals(value, item))
            {
                return;
            }
            value = item;
            EventHelper.Raise(ValueChanged, value);
        }

        public void Remove(object item)
        {
            if (value == null || !Equals(value, item))
            {
                return;
            }
            value = null;
            EventHelper.Raise(ValueChanged, value);
        }

        public void Clear()
        {
            if (value == null)
            {
                return;
            }
            value = null;
            EventHelper.Raise(ValueChanged, value);
        }
    }
}
