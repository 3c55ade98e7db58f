/*
 * Stores calculation results in blocks lent by an IAccessorCache and evicts the least recently
 * used entry when the entry count reaches configuration.End. Each Write copies the result into a
 * block; each Read decodes a fresh CalculationResult and marks the key newest. Evicted entries are
 * not passed to any other store. entries, keysByAge and agesByKey must describe the same keys, and
 * every public call holds syncRoot.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Calculation result cache that keeps the results in memory mapped files and drops the least recently used ones.
    /// </summary>
    internal class PersistentCalculationCache : IPageStore
    {
        private readonly ISpan configuration;
        private readonly Dictionary<long, IAccessor> entries = new Dictionary<long, IAccessor>();

        // Key is LRU age -> value is cached key
        private readonly SortedList<long, long> keysByAge = new SortedList<long, long>();

        // Key is cached key -> value is LRU age
        private readonly Dictionary<long, long> agesByKey = new Dictionary<long, long>();

        private readonly IAccessorCache accessorCache;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Number of entries that hold a block, kept in step with entries by Add and Release.
        /// </summary>
        private int count;
        /// <summary>
        /// Only ever increases, so each age is unique and the smallest age in keysByAge belongs to
        /// the least recently used key.
        /// </summary>
        private long clock;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentCalculationCache" /> class.
        /// </summary>
        /// <param name="fileSystemPersistenceWrapperFactory">The filesystem persistence wrapper factory.</param>
        /// <param name="calculationCachingConfiguration">The caching configuration.</param>
        public PersistentCalculationCache(IAccessorCacheProvider fileSystemPersistenceWrapperFactory, ISpan calculationCachingConfiguration)
        {
            Guard.NotNull(fileSystemPersistenceWrapperFactory, nameof(fileSystemPersistenceWrapperFactory));
            Guard.NotNull(calculationCachingConfiguration, nameof(calculationCachingConfiguration));
            configuration = calculationCachingConfiguration;
            accessorCache = fileSystemPersistenceWrapperFactory.GetCache();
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
            var found = entries.TryGetValue(key, out var accessor);
            if (found)
            {
                Touch(key);
            }

            // On a miss, accessor is null, so result is null and false is returned.
            result = accessor?.Read();
            return found;
        }

        private void Store(long key, CalculationResult result)
        {
            if (entries.ContainsKey(key))
            {
                // The old block is released before eviction runs, so replacing a key in a full
                // cache does not evict another entry.
                Release(key);
                RemoveAge(key);
            }

            // Evicting before Add keeps at most End entries. When MemoryMappedBlockPoolFactory
            // gets the same configuration, its pool has End blocks, so Get finds a free one. For
            // example, with End 4 and four entries, the oldest entry is released and the new
            // result takes its block.
            EvictOverflow();
            Add(key, result);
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

        private void EvictOverflow()
        {
            while (count >= configuration.End)
            {
                var key = OldestKey();
                Release(key);
                RemoveAge(key);
            }
        }

        private void Add(long key, CalculationResult result)
        {
            entries.Add(key, accessorCache.Get(result));
            AddAge(key);
            count++;
        }

        private void Release(long key)
        {
            // Hands the block back to the pool for reuse; the caller removes the age separately.
            var accessor = entries[key];
            count--;
            accessorCache.Set(accessor);
            entries.Remove(key);
        }

        private long OldestKey()
        {
            return keysByAge.First().Value;
        }
    }
}
