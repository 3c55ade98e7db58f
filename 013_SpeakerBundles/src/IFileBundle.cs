using System.Collections.Generic;

namespace SpeakerBundles
{
    /// <summary>
    /// Defines the requirements of a import source.
    /// </summary>
    public interface IFileBundle
    {
        /// <summary>
        /// Gets the primary source file.
        /// </summary>
        /// <value>
        /// The primary source file.
        /// </value>
        IFile PrimaryFile { get; }

        /// <summary>
        /// Gets the additional source files which are loaded with the <see cref="PrimaryFile"/>.
        /// </summary>
        /// <value>
        /// The additional source files.
        /// </value>
        IEnumerable<IFile> AdditionalFiles { get; }

        /// <summary>
        /// Gets the source type which is imported.
        /// </summary>
        /// <value>
        /// A type of the source.
        /// </value>
        DataType Kind { get; }
    }
}
