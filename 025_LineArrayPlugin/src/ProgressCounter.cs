/*
 * Current is a plain value. Every set of Previous, even to an unchanged value, raises ValueChanged
 * with the new value.
 */
using System;

namespace LineArrayPlugin
{
    internal class ProgressCounter : IValueChannel<int>
    {
        private int previous;

        public event Action<int> ValueChanged;

        public int Current { get; set; }

        public int Previous
        {
            get
            {
                return previous;
            }
            set
            {
                previous = value;
                EventHelper.Raise(ValueChanged, previous);
            }
        }
    }
}
