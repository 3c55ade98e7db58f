namespace LineArrayPlugin
{
    /// <summary>
    /// An edit handle or drag tool placed on a view for an item; disposing it takes it off the
    /// view (VenueLayoutNode and SoundSourceEditSession dispose the tools they built).
    /// </summary>
    internal interface IDragTool : ITool, System.IDisposable
    {
    }
}
