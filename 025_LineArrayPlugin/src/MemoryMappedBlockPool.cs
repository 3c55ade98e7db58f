/*
 * Splits one memory mapped file into blockCount fixed-size blocks and lends them out. Get takes a
 * free offset and has the accessor factory place a result there. Set returns that accessor's
 * offset to the free stack, so freed blocks are reused first.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;
    using System.Linq;

    /// <summary>
    /// Hands out blocks of a memory mapped file for calculation results.
    /// </summary>
    internal class MemoryMappedBlockPool : IAccessorCache
    {
        private readonly IAccessorFactory accessorFactory;
        private readonly Stack<long> freeOffsets;
        private readonly Dictionary<IAccessor, long> usedOffsets;
        private readonly MemoryMappedFile mappedFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryMappedBlockPool" /> class.
        /// </summary>
        /// <param name="blockCount">The Size.</param>
        /// <param name="blockSize">The SubresultSize.</param>
        /// <param name="resultFactory">The Result factory.</param>
        /// <param name="memoryMappedFileProvider">The file system provider.</param>
        public MemoryMappedBlockPool(long blockCount, long blockSize, IAccessorFactory resultFactory, IMappedFileSource memoryMappedFileProvider)
        {
            usedOffsets = new Dictionary<IAccessor, long>();
            Guard.NotNull(resultFactory, nameof(resultFactory));
            Guard.NotNull(memoryMappedFileProvider, nameof(memoryMappedFileProvider));
            accessorFactory = resultFactory;
            mappedFile = memoryMappedFileProvider.Map(blockCount * blockSize);
            // Offsets are pushed in reverse so the first Get receives offset 0; for example, 3
            // blocks of 100 are handed out as 0, then 100, then 200.
            freeOffsets = new Stack<long>((from index in Enumerable.Range(0, (int)blockCount) select index * blockSize).Reverse());
        }

        /// <inheritdoc />
        public IAccessor Get(CalculationResult result)
        {
            // Throws once all blocks are lent out, so callers must return accessors through Set
            // before asking again.
            if (!freeOffsets.Any())
            {
                throw new InvalidOperationException("There are no free memory blocks in the file system cache.");
            }

            var offset = freeOffsets.Pop();
            var accessor = accessorFactory.CreateAccessor(result, mappedFile, offset);
            usedOffsets[accessor] = offset;
            return accessor;
        }

        /// <inheritdoc />
        public void Set(IAccessor accessor)
        {
            if (!usedOffsets.ContainsKey(accessor))
            {
                throw new InvalidOperationException("This wrapped result is not managed in this instance.");
            }

            // Only accessors handed out here are accepted. A second Set for the same accessor
            // throws, because the first call removed it.
            freeOffsets.Push(usedOffsets[accessor]);
            usedOffsets.Remove(accessor);
        }
    }
}
