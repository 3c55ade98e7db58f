namespace S4.Plugin
{
    /// <summary>
    /// Names the module id under which a plugin-facing interface is known to plugins.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Interface | System.AttributeTargets.Class, Inherited = false)]
    public sealed class PluginModuleIdAttribute : System.Attribute
    {
        public PluginModuleIdAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
