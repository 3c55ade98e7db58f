namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using AppHost;

    /// <summary>
    /// The database item of a system definition, built as an import builds it: its id is the hash
    /// of the definition's bundle (the .gll and its library files), as the database stores it.
    /// </summary>
    [Export]
    internal class ImportItemLookup : IRecordLookup
    {
        private readonly IHashFromFileBundle hashFromFileBundle;
        private readonly IRecordWriter recordWriter;

        public ImportItemLookup(IHashFromFileBundle hashFromFileBundle, IRecordWriter recordWriter)
        {
            Guard.NotNull(hashFromFileBundle, "hashFromFileBundle");
            Guard.NotNull(recordWriter, "recordWriter");
            this.hashFromFileBundle = hashFromFileBundle;
            this.recordWriter = recordWriter;
        }

        public ProjectFile Lookup(IArchiveEntry entry)
        {
            var files = entry.Attributes.Select(file => (IDataFile)new DataFile(file.Key, file.Value)).ToArray();
            string hash = hashFromFileBundle.GetHashFile(new FileBundle(FileBundleType.Primary, new DataFile(entry.Filename, entry.Data), files));
            return recordWriter.BuildImportItem(new FileData(entry.Data, entry.Filename, hash));
        }

        public ProjectFile Convert(IArchiveEntry entry)
        {
            return Lookup(entry);
        }
    }
}
