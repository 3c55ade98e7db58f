namespace LineArrayPlugin
{
    /// <summary>
    /// Calculation result cache that never holds anything.
    /// </summary>
    internal class NullCalculationCache : IPageStore
    {
        /// <inheritdoc />
        public CacheLookup<CalculationResult> Read(long key)
        {
            // Always a miss. Write discards its input, so this cache holds nothing.
            return CacheLookup<CalculationResult>.Miss();
        }

        /// <inheritdoc />
        public void Write(long key, CalculationResult result)
        {
        }
    }
}
