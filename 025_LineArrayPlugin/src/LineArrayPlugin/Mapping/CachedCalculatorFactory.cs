namespace LineArrayPlugin
{
    /// <summary>
    /// Gives the direct-sound calculator of the mappings, with the results kept in memory (the
    /// least recently used ones dropped first) in front of the cache that keeps none. All
    /// calculators it gives share that cache.
    /// </summary>
    internal class CachedCalculatorFactory : IWorkerFactoryProvider
    {
        private readonly IPageStore cache;

        public CachedCalculatorFactory(IStoreDecorator memoryCache, IStoreLocator storeLocator)
        {
            Guard.NotNull(memoryCache, nameof(memoryCache));
            Guard.NotNull(storeLocator, nameof(storeLocator));
            cache = memoryCache.Wrap(storeLocator.Locate());
        }

        public IWorkerFactory CreateFactory()
        {
            return new DirectSoundCalculator(cache);
        }
    }
}
