namespace SpeakerBundles
{
    /// <summary>
    /// A loaded import file containing a filename and its contents.
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// Gets the original filename.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        byte[] Content { get;  }
    }
}
