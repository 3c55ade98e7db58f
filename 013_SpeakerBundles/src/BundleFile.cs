namespace SpeakerBundles
{
    /// <summary>
    /// Pairs a file name with its content. The array is kept by reference and returned as is, so
    /// every holder shares the same bytes.
    /// </summary>
    public class BundleFile : IFile
    {
        private readonly string name;
        private readonly byte[] content;

        /// <summary>
        /// Initializes a new instance of the <see cref="BundleFile" /> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="data">The file content.</param>
        public BundleFile(string fileName, byte[] data)
        {
            ArgumentGuard.NotNull(fileName, nameof(fileName));
            ArgumentGuard.NotNull(data, nameof(data));

            this.name = fileName;
            this.content = data;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public byte[] Content
        {
            get
            {
                return this.content;
            }
        }
    }
}
