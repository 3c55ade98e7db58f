namespace LineArrayPlugin
{
    /// <summary>
    /// A grid style. As the side view's grid setting (stored as a number, Best the default 0) Best,
    /// Low and Draft are the primary, secondary and tertiary grid; as the snap grid's style Low
    /// snaps to the grid points (and both line sets), Medium to the horizontal lines,
    /// VerticalLines to the vertical lines, Best to both line sets.
    /// </summary>
    public enum Quality
    {
        Best,
        Medium,
        High,
        Low,
        Draft,
        VerticalLines
    }
}
