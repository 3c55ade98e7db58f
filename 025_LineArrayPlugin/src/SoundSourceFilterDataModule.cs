/*
 * Binding for tool workspaces only that holds the system definition provider. Its default
 * ModuleType puts it in the first group of the ModuleTypeGroups ordering.
 */
using S4.Plugin;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class SoundSourceFilterDataModule : IModuleBinding<IToolWorkspace>
    {
        private readonly ISystemDefinitionProvider filterDataProvider;

        public SoundSourceFilterDataModule(ISystemDefinitionProvider soundSourceFilterDataPluginAdapterFactory)
        {
            // The provider is null-checked before it is stored.
            Guard.NotNull(soundSourceFilterDataPluginAdapterFactory, nameof(soundSourceFilterDataPluginAdapterFactory));

            filterDataProvider = soundSourceFilterDataPluginAdapterFactory;
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return default(PluginInstanceModuleType); }
        }
    }
}
