namespace LineArrayPlugin
{
    /// <summary>
    /// What the snap grid snaps to: Low snaps to grid points (and both line sets), Medium to the
    /// horizontal lines, VerticalLines to the vertical lines, Best to both line sets.
    /// </summary>
    public enum Quality
    {
        None,
        Low,
        Medium,
        VerticalLines,
        Best,
        High,
        Draft
    }
}
