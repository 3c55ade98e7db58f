namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// Pair of file collections.
    /// </summary>
    internal class FileSourcePair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSourcePair" /> class.
        /// </summary>
        /// <param name="primaryFiles">Primary files.</param>
        /// <param name="secondaryFiles">Secondary files.</param>
        public FileSourcePair(IEnumerable<FileInfo> primaryFiles, IEnumerable<FileInfo> secondaryFiles)
        {
            // The sequences are kept as given, neither copied nor enumerated, so a lazy query is
            // evaluated again on each enumeration. Null is accepted.
            this.PrimaryFiles = primaryFiles;
            this.SecondaryFiles = secondaryFiles;
        }

        /// <summary>
        /// Gets the primary files.
        /// </summary>
        public IEnumerable<FileInfo> PrimaryFiles { get; private set; }

        /// <summary>
        /// Gets the secondary files.
        /// </summary>
        public IEnumerable<FileInfo> SecondaryFiles { get; private set; }
    }
}
