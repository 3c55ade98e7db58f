using System.Collections.Generic;

namespace S4.Plugin
{
    /// <summary>
    /// What a plugin assembly tells of itself: the plugin modules it must have and those it may
    /// use (module ids). The host instantiates the assembly's one implementing type to read it.
    /// </summary>
    public interface IPluginInfo
    {
        IEnumerable<string> MandatoryPluginModules { get; }

        IEnumerable<string> OptionalPluginModules { get; }
    }
}
