namespace LineArrayPlugin
{
    /// <summary>
    /// Content, name and hash of a file.
    /// </summary>
    internal class FileData : IBinaryPayload
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileData"/> class.
        /// </summary>
        /// <param name="genSystemBytes">File content.</param>
        /// <param name="filename">File name.</param>
        /// <param name="hash">File hash.</param>
        public FileData(byte[] genSystemBytes, string filename, string hash)
        {
            // All three values are required. Null is rejected here, so ToString and callers never
            // see null.
            Guard.AssertIsNotNull(genSystemBytes, "genSystemBytes");
            Guard.AssertIsNotNull(filename, "filename");
            Guard.AssertIsNotNull(hash, "hash");

            // The array is kept as given, not copied, so later changes by the caller show through
            // Bytes.
            this.Bytes = genSystemBytes;
            this.FileName = filename;
            this.Hash = hash;
        }

        /// <summary>
        /// Gets the file content.
        /// </summary>
        public byte[] Bytes { get; private set; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the file hash.
        /// </summary>
        public string Hash { get; private set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // Example output: "Filename : a.bin | ID : <hash>".
            return "Filename : " + this.FileName + " | ID : " + this.Hash;
        }
    }
}
