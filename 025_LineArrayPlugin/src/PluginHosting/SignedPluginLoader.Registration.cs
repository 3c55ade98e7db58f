using System.Collections.Generic;
using S4.Plugin;

namespace LineArrayPlugin
{
    internal partial class SignedPluginLoader
    {
        private readonly __nbc07fdc0d074166add6118ab nydo;

        /// <summary>
        /// Loads the plugin instance from the DLL bytes and registers it with the SDK sections of
        /// its kind of system; a DLL without a plugin instance gives no registration. isSigned
        /// becomes the registration's validity.
        /// </summary>
        private CacheLookup<PluginRegistration> msui(byte[] pluginBytes, Severity2 placement, string displayName, bool isSigned)
        {
            CacheLookup<IPluginInstance> instance = typeInstantiator.LoadFromBytes<IPluginInstance>(pluginBytes);
            if (!instance.mypj)
            {
                return CacheLookup<PluginRegistration>.Miss();
            }
            IEnumerable<string> sections;
            if (!modules.NamesByKey.TryGetValue(placement, out sections))
            {
                sections = modules.AllNames;
            }
            return CacheLookup<PluginRegistration>.Hit(new PluginRegistration(displayName, instance.mypi, sections, isSigned));
        }
    }
}
