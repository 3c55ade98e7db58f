/*
 * Binding for tool workspaces only that holds a suspension provider; ModuleType returns the enum
 * default, so ModuleTypeGroups lists it first.
 */
using S4.Plugin;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class SoundSourceSettingsModule : IModuleBinding<IToolWorkspace>
    {
        private readonly ISuspensionProvider suspensionProvider;

        public SoundSourceSettingsModule(ISuspensionProvider approach)
        {
            suspensionProvider = approach;
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return default(PluginInstanceModuleType); }
        }
    }
}
