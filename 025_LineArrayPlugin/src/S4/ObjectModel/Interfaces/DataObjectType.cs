namespace S4.ObjectModel.Interfaces
{
    /// <summary>
    /// What a data object of the calculation's data flow holds.
    /// </summary>
    public enum DataObjectType
    {
        Undefined,
        ToolTrace,
        AudioData,
        MappingPoints,
        PointVisualization,
        Filter,
        FilterChannelGroup,
        Computed,
    }
}
