namespace LineArrayPlugin
{
    /// <summary>
    /// The project's global signal chain: the global filter (a filter bank, also ocjw) that every
    /// source's signal passes before its own processing (ProjectModel.Options). It is saved with
    /// the project as a stored object holding its filter; vgdx registers its type for loading.
    /// </summary>
    internal class ChainConfig : IMatrixContainer
    {
        private const string TypeId = "S4.Focus.Model.GlobalFilter";
        private const string FilterKey = "F";
        private static readonly ModelVersion CurrentVersion = new ModelVersion(1, 0);
        private readonly FrameInfo id = new FrameInfo();

        public ChainConfig()
        {
            Filter = new FilterCache(new ChannelLayoutImpl());
        }

        public FilterCache Filter { get; }

        public FilterCache ocjw => Filter;

        public FrameInfo Id
        {
            get { return id; }
        }

        public string TypeName
        {
            get { return TypeId; }
        }

        public ModelVersion Version
        {
            get { return CurrentVersion; }
        }

        /// <summary>Reads the saved filter and takes over its state.</summary>
        public void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback)
        {
            FilterCache saved = (FilterCache)FileStore.ReadObject(source, prefix + FilterKey, callback);
            Filter.SetState(saved.GetState());
        }

        public void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback)
        {
            FileStore.WriteObject(Filter, source, prefix + FilterKey, callback);
        }

        internal static void vgdx()
        {
            FileStore.Register(TypeId, CurrentVersion, () => new ChainConfig());
        }
    }
}
