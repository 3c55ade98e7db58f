namespace LineArrayPlugin
{
    using System.Collections.Generic;

    /// <summary>
    /// The store's side that 025's FileStore (h4) and the plug-in data loading use.
    /// </summary>
    public partial class SourceTarget
    {
        private readonly List<LoadMessage> messages = new List<LoadMessage>();

        public ArchiveSection Files => files;

        public ArchiveSection Root => files;

        /// <summary>
        /// The load pass of the objects FileStore reads from Files (shared references come back as
        /// one instance), one a store.
        /// </summary>
        public LoadCallback Reader { get; } = new LoadCallback();

        /// <summary>
        /// The save pass of the objects FileStore writes to Files.
        /// </summary>
        public SaveCallback Writer { get; } = new SaveCallback();

        /// <summary>
        /// What loading found worth telling the user (missing plug-in data, ...).
        /// </summary>
        public IList<LoadMessage> Messages => messages;
    }

    public partial class ArchiveSection : IDataSource
    {
    }
}
