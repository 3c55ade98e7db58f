namespace LineArrayPlugin
{
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// A cache of calculation results by key (the hash of the inputs): Read gives a hit or a miss.
    /// </summary>
    public interface IPageStore
    {
        CacheLookup<CalculationResult> Read(long key);

        void Write(long key, CalculationResult result);
    }

    /// <summary>
    /// Puts a cache in front of another one.
    /// </summary>
    public interface IStoreDecorator
    {
        IPageStore Wrap(IPageStore innerCache);
    }

    /// <summary>
    /// Gives the cache to use when results are not kept.
    /// </summary>
    public interface IStoreLocator
    {
        IPageStore Locate();
    }

    /// <summary>
    /// Gives the cache that keeps results in memory-mapped blocks.
    /// </summary>
    public interface IStoreProvider
    {
        IPageStore Access();
    }

    /// <summary>
    /// A result kept outside the managed heap; Read brings it back.
    /// </summary>
    public interface IAccessor
    {
        CalculationResult Read();
    }

    public interface IAccessorFactory
    {
        IAccessor CreateAccessor(CalculationResult result, MemoryMappedFile file, long offset);
    }

    /// <summary>
    /// Fixed-size blocks of a memory-mapped file: Get stores a result in a free block, Set frees
    /// the block of a result.
    /// </summary>
    public interface IAccessorCache
    {
        IAccessor Get(CalculationResult result);

        void Set(IAccessor accessor);
    }

    public interface IAccessorCacheProvider
    {
        IAccessorCache GetCache();
    }

    /// <summary>
    /// Makes memory-mapped files of a size.
    /// </summary>
    public interface IMappedFileSource
    {
        MemoryMappedFile Map(long size);
    }

    /// <summary>
    /// The caching configuration: Start is the size of a block in bytes, End the number of blocks
    /// (the most results kept).
    /// </summary>
    public interface ISpan
    {
        long Start { get; }

        long End { get; }
    }
}
