/*
 * Binding for tool workspaces only that holds a line array suspension provider; its default
 * ModuleType puts it in the first group of the ModuleTypeGroups ordering.
 */
using S4.Plugin;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class SoundSourceConfigModule : IModuleBinding<IToolWorkspace>
    {
        private readonly ILineArraySuspensionProvider suspensionProvider;

        public SoundSourceConfigModule(ILineArraySuspensionProvider lineArraySuspensionProvider)
        {
            suspensionProvider = lineArraySuspensionProvider;
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return default(PluginInstanceModuleType); }
        }
    }
}
