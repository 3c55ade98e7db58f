namespace S4.Plugin.SystemDefinitionFilterData
{
    /// <summary>
    /// The filter sets a system definition carries, handed to the plugin bound to a source of it.
    /// </summary>
    public interface ISystemDefinitionFilterData
    {
        System.Collections.Generic.IEnumerable<IFilterSet> FilterSets { get; }
    }
}
