namespace SpeakerBundles
{
    using System;
    using System.Linq;

    /// <summary>
    /// Represents a file consisting of its primary descriptor and a collection of associated additional
    /// files.
    /// </summary>
    /// <seealso cref="SpeakerBundles.IFileBundle" />
    public class FileBundle : IFileBundle
    {
        private readonly IFile primaryFile;

        private readonly System.Collections.Generic.IEnumerable<IFile> additionalFiles;

        private readonly DataType kind;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileBundle"/> class.
        /// </summary>
        /// <param name="type">The type of the start file.</param>
        /// <param name="primaryFile">The primary source file.</param>
        /// <param name="additionalFiles">The additional source files.</param>
        /// <exception cref="ArgumentException">Thrown if any additional source file is <c>null</c>.</exception>
        public FileBundle(DataType type, IFile primaryFile, params IFile[] additionalFiles)
        {
            ArgumentGuard.NotNull(primaryFile, nameof(primaryFile));
            ArgumentGuard.NotNull(additionalFiles, nameof(additionalFiles));

            if (additionalFiles.Any(file => file == null))
            {
                // Reports the first null entry only. For example, a null second entry gives
                // position 1.
                int index = additionalFiles.Select((source, i) => new IndexedValue<IFile, int>(source, i)).First(pair => pair.Value == null).Index;
                throw new ArgumentException(string.Format("Source file at position {0} in {1} is null.", index, nameof(additionalFiles)));
            }

            this.kind = type;
            this.primaryFile = primaryFile;
            // The caller's array is stored by reference, not copied, so later changes to its
            // elements show through AdditionalFiles.
            this.additionalFiles = additionalFiles;
        }

        /// <summary>
        /// Gets the primary source file.
        /// </summary>
        /// <value>
        /// The primary source file.
        /// </value>
        public IFile PrimaryFile
        {
            get
            {
                return this.primaryFile;
            }
        }

        /// <summary>
        /// Gets the additional source files which are load with the <see cref="PrimaryFile"/>.
        /// </summary>
        /// <value>
        /// The additional source files.
        /// </value>
        public System.Collections.Generic.IEnumerable<IFile> AdditionalFiles
        {
            get
            {
                return this.additionalFiles;
            }
        }

        /// <summary>
        /// Taken from the constructor without any check. Every DataType value is accepted,
        /// including the two proprietary ones.
        /// </summary>
        public DataType Kind
        {
            get
            {
                return this.kind;
            }
        }
    }
}
