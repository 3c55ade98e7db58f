namespace LineArrayPlugin
{
    /// <summary>
    /// Marks the model objects that are saved with the project and can be restored (zones, groups,
    /// selections, the sound array).
    /// </summary>
    internal interface ObjectBase
    {
    }
}
