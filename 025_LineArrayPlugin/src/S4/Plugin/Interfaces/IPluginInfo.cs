namespace S4.Plugin.Interfaces
{
    /// <summary>
    /// What the entry type of a plugin-instance library implements: a library that offers it is
    /// loaded as an IPluginInstance, any other through the legacy interface set.
    /// </summary>
    public interface IPluginInfo
    {
    }
}
