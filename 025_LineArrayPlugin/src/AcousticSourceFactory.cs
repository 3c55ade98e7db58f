namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the mapping calculation's entry for an active sound source: the source's keyed
    /// acoustic data (a new entry each call).
    /// </summary>
    internal class AcousticSourceFactory : IItemFactory
    {
        public ISourceItem Create(IKeyedCollection collection)
        {
            return new AcousticSource(collection);
        }

        private sealed class AcousticSource : ISourceItem
        {
            public AcousticSource(IKeyedCollection source)
            {
                Source = source;
            }

            public IKeyedCollection Source { get; }
        }
    }
}
