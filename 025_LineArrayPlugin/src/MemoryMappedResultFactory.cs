namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Factory for memory mapped calculation results, to be imported.
    /// </summary>
    [Export]
    internal class MemoryMappedResultFactory : IAccessorFactory
    {
        /// <inheritdoc />
        public IAccessor CreateAccessor(CalculationResult result, System.IO.MemoryMappedFiles.MemoryMappedFile file, long offset)
        {
            // Each accessor writes its data into the given block as soon as it is constructed.
            return new MemoryMappedResult(result, file, offset);
        }
    }
}
