/*
 * Keeps calculation results in memory in front of an inner IPageStore and evicts least recently
 * used entries once the summed attenuation count exceeds MemoryThreshold. Writes go only to
 * memory. An evicted entry reaches the inner store only if it was used recently enough. Memory
 * misses fall through to the inner store without copying the result back. entries, keysByAge and
 * agesByKey must always describe the same keys, and every public call holds syncRoot.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1600
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// In-memory least recently used cache in front of an inner calculation result cache.
    /// </summary>
    internal class LruCalculationCache : IPageStore
    {
        /// <summary>
        /// A memory size threshold telling this instance how much memory it is allowed to consume for caching.
        /// </summary>
        public const int MemoryThreshold = 50000;

        /// <summary>
        /// Sets the recency window for persisting on eviction, as a multiple of the current entry
        /// count.
        /// </summary>
        private const int PersistAgeFactor = 2;

        private readonly Dictionary<long, CalculationResult> entries = new Dictionary<long, CalculationResult>();

        // Key is LRU age -> value is cached key
        private readonly SortedList<long, long> keysByAge = new SortedList<long, long>();
        private readonly IPageStore innerCache;

        // Key is cached key -> value is LRU age
        private readonly Dictionary<long, long> agesByKey = new Dictionary<long, long>();
        private readonly object syncRoot = new object();
        /// <summary>
        /// Sum of Attenuations.Count() over all entries, not a byte count.
        /// </summary>
        private int size;
        /// <summary>
        /// Only ever increases, so each age is unique and keysByAge.Add never meets a duplicate
        /// key.
        /// </summary>
        private long clock;

        /// <summary>
        /// Initializes a new instance of the <see cref="LruCalculationCache" /> class.
        /// </summary>
        /// <param name="innerCache">The inner cache.</param>
        public LruCalculationCache(IPageStore innerCache)
        {
            Guard.NotNull(innerCache, nameof(innerCache));
            this.innerCache = innerCache;
        }

        /// <inheritdoc />
        public CacheLookup<CalculationResult> Read(long key)
        {
            lock (syncRoot)
            {
                return TryRead(key, out var result) ? CacheLookup<CalculationResult>.Hit(result) : CacheLookup<CalculationResult>.Miss();
            }
        }

        /// <inheritdoc />
        public void Write(long key, CalculationResult result)
        {
            lock (syncRoot)
            {
                Store(key, result);
            }
        }

        private bool TryRead(long key, out CalculationResult result)
        {
            if (entries.TryGetValue(key, out result))
            {
                Touch(key);
                return true;
            }

            var lookup = innerCache.Read(key);
            // An inner hit is returned but not added to entries.
            result = lookup.IsHit ? lookup.Value : null;
            return lookup.IsHit;
        }

        private void Store(long key, CalculationResult result)
        {
            // Replacing first subtracts the old size and age, so Add does not throw on the
            // existing key and the entry becomes the newest.
            if (entries.ContainsKey(key))
            {
                Remove(key);
            }

            Add(key, result);
            Shrink();
        }

        private void Touch(long key)
        {
            RemoveAge(key);
            AddAge(key);
        }

        private void RemoveAge(long key)
        {
            var age = agesByKey[key];
            agesByKey.Remove(key);
            keysByAge.Remove(age);
        }

        private void AddAge(long key)
        {
            keysByAge.Add(clock, key);
            agesByKey.Add(key, clock);
            clock++;
        }

        private void Shrink()
        {
            // Evicts the oldest entry first until size is at or below the threshold. If one result
            // alone is larger than the threshold, even the one just added is evicted.
            while (size > MemoryThreshold)
            {
                var key = OldestKey();
                PersistIfRecent(key);
                Remove(key);
            }
        }

        private void Remove(long key)
        {
            size -= entries[key].Attenuations.Count();
            entries.Remove(key);
            RemoveAge(key);
        }

        private void PersistIfRecent(long key)
        {
            // Persists when the newest age minus this entry's age is below twice the entry count.
            // With 10 entries and newest age 100, an entry of age 85 (gap 15 < 20) is written, and
            // one of age 70 (gap 30) is dropped.
            if (keysByAge.Last().Key - agesByKey[key] < PersistAgeFactor * keysByAge.Count)
            {
                innerCache.Write(key, entries[key]);
            }
        }

        private void Add(long key, CalculationResult result)
        {
            entries.Add(key, result);
            AddAge(key);
            size += result.Attenuations.Count();
        }

        private long OldestKey()
        {
            return keysByAge.First().Value;
        }
    }
}
