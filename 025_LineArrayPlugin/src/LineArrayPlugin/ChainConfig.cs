namespace LineArrayPlugin
{
    /// <summary>
    /// The project's global signal chain: the global filter (a filter bank, Filter) that every
    /// source's signal passes before its own processing (ProjectModel.Options). The project file
    /// stores it as an object (its filter under "F").
    /// </summary>
    internal class ChainConfig : IMatrixContainer
    {
        private const string TypeId = "S4.Focus.Model.GlobalNetwork";
        private const string FilterKey = "F";
        private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);

        private readonly FrameInfo id = new FrameInfo();

        public ChainConfig()
        {
            Filter = new FilterCache(new ChannelLayoutImpl());
        }

        public FilterCache Filter { get; private set; }

        public FrameInfo Id => id;

        public string TypeName => TypeId;

        public ModelVersion Version => CurrentVersion;

        /// <summary>Reads the filter; a file without one keeps the present filter.</summary>
        public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            if (FileStore.Contains(source, prefix + FilterKey))
                Filter = (FilterCache)FileStore.Load(source, prefix + FilterKey, callback);
        }

        public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            FileStore.Save(Filter, source, prefix + FilterKey, callback);
        }

        /// <summary>Registers the type for loading (AppInitializer).</summary>
        public static void vgdx()
        {
            FileStore.Register(TypeId, CurrentVersion, () => new ChainConfig());
        }

        /// <summary>The global filter as the document's output filter bank.</summary>
        public FilterCache Output => Filter;
    }
}
