/*
 * A mutable name and version pair. PluginInfoGenerator fills one from each plugin metadata entry
 * for display in item panels.
 */
using SupportUi;

namespace LineArrayPlugin
{
    internal class PluginInfo : IPluginInfo
    {
        private string name;
        private string version;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }
    }
}
