namespace S4.Plugin
{
    /// <summary>
    /// The kind of module a host binding hands to a plugin instance. The default value is the
    /// sound-source instance itself, which ModuleTypeGroups binds before all other kinds.
    /// </summary>
    public enum PluginInstanceModuleType
    {
        SoundSourcePluginInstance,
        Local,
        Persistence,
        FilterData,
        ApplicationModelDetached
    }
}
