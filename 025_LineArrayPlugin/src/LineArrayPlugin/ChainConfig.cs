namespace LineArrayPlugin
{
    /// <summary>
    /// The project's global signal chain: the global filter (a filter bank, also ocjw) that every
    /// source's signal passes before its own processing (ProjectModel.Options).
    /// </summary>
    internal class ChainConfig
    {
        public ChainConfig()
        {
            Filter = new FilterCache(new ChannelLayoutImpl());
        }

        public FilterCache Filter { get; }

        public FilterCache ocjw => Filter;

        /// <summary>The global filter as the document's output filter bank.</summary>
        public FilterCache Output => Filter;
    }
}
