namespace LineArrayPlugin
{
    /// <summary>
    /// Whether the zone panel shows the corner coordinate rows.
    /// </summary>
    internal enum CornerState
    {
        Collapsed,
        Expanded
    }
}
