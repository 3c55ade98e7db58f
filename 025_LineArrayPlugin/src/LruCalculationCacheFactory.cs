namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Cache Factory to be imported.
    /// </summary>
    [Export]
    internal class LruCalculationCacheFactory : IStoreDecorator
    {
        /// <inheritdoc />
        public IPageStore Wrap(IPageStore innerCache)
        {
            // Wraps the given cache, so lookups that miss in memory fall through to it.
            return new LruCalculationCache(innerCache);
        }
    }
}
