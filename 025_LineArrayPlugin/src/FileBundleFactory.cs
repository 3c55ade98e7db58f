namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using AppHost;

    /// <summary>
    /// Factory responsible for the system definition payload creation.
    /// </summary>
    [Export]
    internal class FileBundleFactory : IPayloadConverter, ISourceReader
    {
        /// <summary>
        /// Create a persistable system definition of the given bytes.
        /// </summary>
        /// <param name="content">System definition as byte array.</param>
        /// <returns>IPersistable.</returns>
        public IPersistable Create(byte[] content)
        {
            // Only the system definition bytes are kept. The sound source map starts empty, so the
            // payload holds no sound source files.
            return new AbSystemDefinition(content, new System.Collections.Generic.Dictionary<string, byte[]>());
        }

        /// <summary>
        /// The stored content of a system definition: its bytes and its sound-source files.
        /// </summary>
        public object Read(byte[] data, System.Collections.Generic.IDictionary<string, byte[]> files)
        {
            return new AbSystemDefinition(data, files);
        }
    }
}
