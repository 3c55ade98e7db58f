/*
 * A list of doubles in which every read and write takes a lock on syncRoot. GetValues returns a
 * copy, Count resizes the list, and the indexer tolerates indices outside the current range.
 */
using System;
using System.Collections.Generic;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    internal class WeightList : DataObjectBase
    {
        private readonly List<double> values;
        private readonly object syncRoot = new object();

        public WeightList() : base(default(DataObjectType))
        {
            values = new List<double>();
        }

        public IList<double> GetValues()
        {
            lock (syncRoot)
            {
                // A copy is returned so callers can enumerate it without holding the lock.
                return new List<double>(values);
            }
        }

        public int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return values.Count;
                }
            }
            set
            {
                lock (syncRoot)
                {
                    // Shrinking drops entries from the end and growing appends zeros, so growing
                    // from 2 to 4 adds two 0 entries.
                    while (values.Count > value)
                    {
                        values.RemoveAt(values.Count - 1);
                    }
                    while (values.Count < value)
                    {
                        values.Add(0);
                    }
                }
            }
        }

        public double this[int i]
        {
            get
            {
                lock (syncRoot)
                {
                    // An index outside 0..Count−1 reads as 0.
                    return i < values.Count && i >= 0 ? values[i] : 0;
                }
            }
            set
            {
                lock (syncRoot)
                {
                    // Writes outside 0..Count−1 are ignored, so Count must be raised first to
                    // store at a new index.
                    if (i < values.Count && i >= 0)
                    {
                        values[i] = value;
                    }
                }
            }
        }
    }
}
