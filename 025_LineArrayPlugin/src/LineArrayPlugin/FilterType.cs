namespace LineArrayPlugin
{
    /// <summary>
    /// The kind of a filter of a source level (FilterParameters.Type): threshold, double
    /// threshold and shelf filters set a level threshold, the optimized ones a gain.
    /// </summary>
    internal enum FilterType
    {
        Threshold,
        DoubleThreshold,
        Shelf,
        Optimized,
        OptimizedBandPass,
    }
}
