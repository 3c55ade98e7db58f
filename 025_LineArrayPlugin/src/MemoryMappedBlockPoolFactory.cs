namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Factory for memory mapped block pools, to be imported.
    /// </summary>
    [Export]
    internal class MemoryMappedBlockPoolFactory : IAccessorCacheProvider
    {
        private readonly IAccessorFactory accessorFactory;
        private readonly IMappedFileSource fileProvider;
        private readonly ISpan configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryMappedBlockPoolFactory" /> class.
        /// </summary>
        /// <param name="resultFactory">The calculation result factory.</param>
        /// <param name="memoryMappedFileProvider">The memory mapped file provider.</param>
        /// <param name="calculationCachingConfiguration">The calculation caching configuration.</param>
        public MemoryMappedBlockPoolFactory(IAccessorFactory resultFactory, IMappedFileSource memoryMappedFileProvider, ISpan calculationCachingConfiguration)
        {
            accessorFactory = resultFactory;
            fileProvider = memoryMappedFileProvider;
            configuration = calculationCachingConfiguration;
        }

        /// <inheritdoc />
        public IAccessorCache GetCache()
        {
            // The span's End is used as the block count and its Start as the block size in bytes.
            // Each call maps a new file of End * Start bytes.
            return new MemoryMappedBlockPool(configuration.End, configuration.Start, accessorFactory, fileProvider);
        }
    }
}
