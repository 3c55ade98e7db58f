/*
 * Binding for tool workspaces only that holds a line array element provider and reports its module
 * type from a field.
 */
using S4.Plugin;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class SoundSourceModuleFactory : IModuleBinding<IToolWorkspace>
    {
        private readonly ILineArrayElementProvider lineArrayElementProvider;
        /// <summary>
        /// Nothing here assigns this field, so ModuleType returns the enum default and the binding
        /// sorts into the first group.
        /// </summary>
        private readonly PluginInstanceModuleType moduleType;

        public SoundSourceModuleFactory(ILineArrayElementProvider lineArrayElementsFactory)
        {
            lineArrayElementProvider = lineArrayElementsFactory;
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return moduleType; }
        }
    }
}
