namespace LineArrayPlugin
{
    /// <summary>
    /// Handles a change of the audience-zone diagram (its size), with the flag that changed.
    /// </summary>
    internal delegate void NodeEventHandler(object sender, FlagWithState e);
}
