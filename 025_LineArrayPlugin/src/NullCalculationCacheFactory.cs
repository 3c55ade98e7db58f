namespace LineArrayPlugin
{
#pragma warning disable SA1600
    using System.ComponentModel.Composition;

    /// <summary>
    /// Cache Factory to be imported.
    /// </summary>
    [Export]
    internal class NullCalculationCacheFactory : IStoreLocator
    {
        public IPageStore Locate()
        {
            // Each call returns a new instance, although the instance holds no state.
            return new NullCalculationCache();
        }
    }
}
