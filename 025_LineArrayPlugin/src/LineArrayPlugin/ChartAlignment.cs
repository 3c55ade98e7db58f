namespace LineArrayPlugin
{
    /// <summary>
    /// Where an overlay or one of its parts sits in the view: at the near or far edge, centred,
    /// from the start, or stretched over the whole view.
    /// </summary>
    public enum ChartAlignment
    {
        None,
        Near,
        Center,
        Far,
        Start,
        Stretch
    }
}
