using System.Collections.Generic;
using System.Linq;
using S4.Plugin;

namespace LineArrayPlugin
{
    internal partial class PluginRegistration
    {
        /// <summary>
        /// A registration is valid when its plugin passed the signature check (Enabled).
        /// </summary>
        public bool IsValid
        {
            get { return Enabled; }
        }

        /// <summary>
        /// The plugin's sections: the SDK interfaces it declares, and the way to trade models
        /// with its instance through them.
        /// </summary>
        public PluginSections Sections
        {
            get { return new PluginSections(InterfaceTypes, Instance); }
        }
    }

    /// <summary>
    /// The sections a plugin declares (e.g. "Persistence", "LineArrayElements") over its instance.
    /// </summary>
    internal class PluginSections
    {
        private readonly IEnumerable<string> names;
        private readonly IPluginInstance instance;

        public PluginSections(IEnumerable<string> names, IPluginInstance instance)
        {
            this.names = names ?? Enumerable.Empty<string>();
            this.instance = instance;
        }

        public bool Contains(string section)
        {
            return instance != null && names.Contains(section);
        }

        public T GetModel<T>()
        {
            return instance.GetModel<T>();
        }

        public void InjectModel<T>(T model)
        {
            instance.InjectModel(model);
        }
    }
}
