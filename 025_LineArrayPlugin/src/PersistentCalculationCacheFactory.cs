using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Factory for persistent calculation result caches, to be imported.
    /// </summary>
    [Export]
    internal class PersistentCalculationCacheFactory : IStoreProvider
    {
        private readonly IAccessorCacheProvider cacheProvider;
        private readonly ISpan configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentCalculationCacheFactory" /> class.
        /// </summary>
        /// <param name="cacheProvider">The memory mapped storage provider.</param>
        /// <param name="configuration">The caching configuration.</param>
        public PersistentCalculationCacheFactory(IAccessorCacheProvider cacheProvider, ISpan configuration)
        {
            this.cacheProvider = cacheProvider;
            this.configuration = configuration;
        }

        /// <inheritdoc />
        public IPageStore Access()
        {
            // Each call creates a separate cache, and with it a separate block pool and mapped
            // file.
            return new PersistentCalculationCache(cacheProvider, configuration);
        }
    }
}
