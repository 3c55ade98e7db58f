/*
 * Exported module binding for IToolWorkspace that reports its module type as
 * ApplicationModelDetached and keeps the output-change handler supplied through its constructor.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal partial class PluginModuleAdapter : IModuleBinding<IToolWorkspace>
    {
        private readonly IOutputChangeHandler outputChangeHandler;

        public S4.Plugin.PluginInstanceModuleType ModuleType
        {
            get
            {
                return S4.Plugin.PluginInstanceModuleType.ApplicationModelDetached;
            }
        }

        public PluginModuleAdapter(IOutputChangeHandler outputChangeHandler)
        {
            this.outputChangeHandler = outputChangeHandler;
        }
    }
}
