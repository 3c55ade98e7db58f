namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using AppHost;

    /// <summary>
    /// Used to recompute the identifiers of the system definition entries in the database.
    /// </summary>
    internal class DataTypeSync
    {
        /// <summary>
        /// Query name of the datatype field.
        /// </summary>
        public const string FieldType = "DataType.Name";

        /// <summary>
        /// Query name of the datatype version field.
        /// </summary>
        public const string DataTypeVersionKey = "DataType.Version";

        /// <summary>
        /// Expected query datatype value.
        /// </summary>
        public const string ExpectedType = "System Definition";

        /// <summary>
        /// Expected query datatype version value.
        /// </summary>
        public const string ExpectedVersion = "0.1";

        private readonly DatabaseService localServer;
        private readonly IQueryObjectFactory queryObjectFactory;
        private readonly IOrderService commandObjectFactory;
        private readonly IServiceTwentyFour itemFactory;
        private readonly IServiceTwentyFive imageFactory;
        private readonly IHashFromFileBundle hashFromFileBundle;
        private readonly IWorkflowContext dataType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTypeSync"/> class.
        /// </summary>
        /// <param name="localServer">Focus LocalServer.</param>
        /// <param name="queryObjectFactory">Query object factory.</param>
        /// <param name="commandObjectFactory">Command object factory.</param>
        /// <param name="itemFactory">Item factory.</param>
        /// <param name="imageFactory">Image factory.</param>
        /// <param name="hashFromFileBundle">Filesystem hash factory.</param>
        /// <param name="dataType">Datatype.</param>
        public DataTypeSync(DatabaseService localServer, IQueryObjectFactory queryObjectFactory, IOrderService commandObjectFactory, IServiceTwentyFour itemFactory, IServiceTwentyFive imageFactory, IHashFromFileBundle hashFromFileBundle, IWorkflowContext dataType)
        {
            // Every dependency is required, so a null argument fails here rather than during
            // processing.
            Guard.AssertIsNotNull(localServer, "localServer");
            Guard.AssertIsNotNull(queryObjectFactory, "queryObjectFactory");
            Guard.AssertIsNotNull(commandObjectFactory, "commandObjectFactory");
            Guard.AssertIsNotNull(itemFactory, "itemFactory");
            Guard.AssertIsNotNull(imageFactory, "imageFactory");
            Guard.AssertIsNotNull(hashFromFileBundle, "hashFromFileBundle");
            Guard.AssertIsNotNull(dataType, "dataType");

            this.localServer = localServer;
            this.queryObjectFactory = queryObjectFactory;
            this.commandObjectFactory = commandObjectFactory;
            this.itemFactory = itemFactory;
            this.imageFactory = imageFactory;
            this.hashFromFileBundle = hashFromFileBundle;
            this.dataType = dataType;
        }

        /// <summary>
        /// Recreates all system definition entries in the database with a recomputed hash.
        /// </summary>
        public void ProcessAll()
        {
            // Each entry is handled on its own. The replacement is built before anything is
            // removed, so an exception while building it leaves the stored entry untouched.
            foreach (var currentItem in this.GetItemsToAddMigrationVersion())
            {
                // first create the new item with the recomputed hash
                var migratedItem = this.MigrateSystemDefinitionContentItem(currentItem);

                // now replace the current entry in the Focus.Database with the new one.
                this.RemoveCurrentItem(currentItem);
                this.AddToOutput(migratedItem);
            }
        }

        /// <summary>
        /// Selects only entries whose datatype name and datatype version both equal the expected
        /// constants. Entries with any other version are left as they are.
        /// </summary>
        private IEnumerable<ProjectFile> GetItemsToAddMigrationVersion()
        {
            var query = this.queryObjectFactory.CreateObjectsQuery();

            query.QueryString(FieldType, ExpectedType);
            query.QueryString(DataTypeVersionKey, ExpectedVersion);

            return this.localServer.Execute(query);
        }

        private void RemoveCurrentItem(ProjectFile currentDocument)
        {
            this.localServer.Execute(
                this.commandObjectFactory.CreateRemoveCommand(),
                currentDocument);
        }

        private void AddToOutput(ProjectFile currentDocument)
        {
            this.localServer.Execute(
                this.commandObjectFactory.CreateInsertOrUpdateCommand(),
                currentDocument);
        }

        private ProjectFile MigrateSystemDefinitionContentItem(ProjectFile currentItem)
        {
            // Image formats are stored as text, such as "Png", and are turned back into an
            // ImageFormat by name. ToArray creates every image now, before the old entry is
            // removed, rather than lazily later.
            var images = currentItem.Images.Select(
                image => this.imageFactory.CreateImage(
                    image.Data,
                    (ImageFormat)new ImageFormatConverter().ConvertFrom(image.Format),
                    image.Name,
                    image.Description)).ToArray();

            var content = currentItem.Payload as AbSystemDefinition;
            var fileName = string.Empty;

            // The identifier is a hash over a bundle. The system definition bytes are the primary
            // file and each sound source file is added after it. All files get the same name, so
            // names from the entry do not enter the bundle.
            string hash = this.hashFromFileBundle.GetHashFile(
                new FileBundle(
                    FileBundleType.Primary,
                    new DataFile(fileName, content.SystemDefinitionBytes),
                    content.SoundSourceFiles.Values.Select(bytes => new DataFile(fileName, bytes)).ToArray<IDataFile>()));

            // Everything except the identifier and the datatype is carried over from the current
            // entry: payload, name, description, author, timestamps, fields, tags and the
            // converted images.
            return this.itemFactory.CreateItem(
                hash,
                currentItem.Payload,
                currentItem.Name,
                currentItem.Description,
                this.dataType,
                currentItem.Author,
                currentItem.CreatedAt,
                currentItem.ModifiedAt,
                currentItem.Fields,
                currentItem.Tags,
                images);
        }
    }
}
