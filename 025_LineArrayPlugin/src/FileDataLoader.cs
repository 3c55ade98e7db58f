namespace LineArrayPlugin
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.IO.Abstractions;
    using AppHost;

    /// <summary>
    /// Loads a file together with its hash.
    /// </summary>
    [Export]
    internal class FileDataLoader : IItemFinder
    {
        private readonly IFileSystem fileSystem;
        private readonly IHashFromFileBundle hashFromFileBundle;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDataLoader"/> class.
        /// </summary>
        /// <param name="fileSystem">File system.</param>
        /// <param name="hashFromFileBundle">Filesystem hash factory.</param>
        public FileDataLoader(IFileSystem fileSystem, IHashFromFileBundle hashFromFileBundle)
        {
            Guard.AssertIsNotNull(fileSystem, "fileSystem");
            Guard.AssertIsNotNull(hashFromFileBundle, "hashFromFileBundle");

            this.fileSystem = fileSystem;
            this.hashFromFileBundle = hashFromFileBundle;
        }

        /// <summary>
        /// Loads the file at the given path.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <returns>Content, name and hash of the file.</returns>
        public IBinaryPayload LoadFileData(string path)
        {
            byte[] bytes = this.fileSystem.File.ReadAllBytes(path);
            // Only the file name enters the bundle, not the directory, so the same file in two
            // folders yields the same bundle.
            string fileName = Path.GetFileName(path);
            // The bundle holds a single primary file with no further files. System definition
            // entries differ: their bundles also carry sound source files.
            string hash = this.hashFromFileBundle.GetHashFile(
                new FileBundle(FileBundleType.Primary, new DataFile(fileName, bytes), Array.Empty<IDataFile>()));

            return new FileData(bytes, fileName, hash);
        }
    }
}
