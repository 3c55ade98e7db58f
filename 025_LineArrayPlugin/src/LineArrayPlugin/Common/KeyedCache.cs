/*
 * Two lookup containers. The cache serializes every read, write and clear on one lock and reports
 * a miss as an empty OptionalValue instead of throwing. The one-to-one map keeps a forward and a
 * reverse dictionary that are filled together, so either side finds the other; its lookups throw
 * on an unknown key or value.
 */
namespace LineArrayPlugin
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A thread-safe cache by key: Get (hqrz) gives the value or an empty OptionalValue, Put
    /// (hqry) stores or replaces it.
    /// </summary>
    public class KeyedCache<TKey, TValue>
    {
        /// <summary>
        /// Every cache member locks this one object, so no Put or Clear runs on the dictionary
        /// while a Get reads it.
        /// </summary>
        private readonly object sync = new object();
        private readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();

        public OptionalValue<TValue> Get(TKey key)
        {
            lock (sync)
            {
                TValue value;
                // A hit wraps the stored value even when it is null or default, so a stored
                // default is told apart from a miss.
                return values.TryGetValue(key, out value) ? new OptionalValue<TValue>(value) : OptionalValue<TValue>.ihkt();
            }
        }

        public void Put(TKey key, TValue value)
        {
            lock (sync)
            {
                // Indexer assignment replaces an existing entry where Add would throw.
                values[key] = value;
            }
        }

        public OptionalValue<TValue> hqrz(TKey key)
        {
            return Get(key);
        }

        public void hqry(TKey key, TValue value)
        {
            Put(key, value);
        }

        public void Clear()
        {
            lock (sync)
            {
                values.Clear();
            }
        }
    }

    /// <summary>
    /// A one-to-one map that is looked up both ways: ValueOf(key) / this[key], KeyOf(value).
    /// </summary>
    public class BiMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> byKey = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TValue, TKey> byValue = new Dictionary<TValue, TKey>();

        public TValue this[TKey key] => byKey[key];

        public void Add(TKey key, TValue value)
        {
            // The value is checked before either Add. A duplicate value caught only by byValue.Add
            // would leave byKey with an entry that has no reverse. A duplicate key throws from
            // byKey.Add before byValue changes.
            if (byValue.ContainsKey(value))
            {
                throw new System.ArgumentException("The value is already mapped.", "value");
            }
            byKey.Add(key, value);
            byValue.Add(value, key);
        }

        public bool ContainsKey(TKey key)
        {
            return byKey.ContainsKey(key);
        }

        public bool HasValue(TValue value)
        {
            return byValue.ContainsKey(value);
        }

        public TValue ValueOf(TKey key)
        {
            return byKey[key];
        }

        public TKey KeyOf(TValue value)
        {
            return byValue[value];
        }

        /// <summary>
        /// Looks up either way: the value of a key, or the key of a value.
        /// </summary>
        public TValue slwf(TKey key)
        {
            return byKey[key];
        }

        public TKey slwf(TValue value)
        {
            return byValue[value];
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Yields pairs in byKey's order only.
            return byKey.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
