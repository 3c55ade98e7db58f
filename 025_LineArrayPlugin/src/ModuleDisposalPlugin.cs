/*
 * Sends both workspace item kinds to Apply, together with the registration context, and keeps a
 * record holder and a record factory for that step. ModuleType returns the enum default, which
 * puts this binding in the first group of the ModuleTypeGroups ordering.
 */
using S4.Plugin;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class ModuleDisposalPlugin : IModuleBinding<IToolWorkspace>, IModuleBinding<IDocumentEditor>
    {
        private readonly IRecordHolder recordHolder;
        private readonly IRecordFactory recordFactory;

        public ModuleDisposalPlugin(IRecordHolder recordHolder, IRecordFactory recordFactory)
        {
            this.recordFactory = recordFactory;
            this.recordHolder = recordHolder;
        }

        public void Bind(PluginRegistration context, IToolWorkspace item)
        {
            Apply(context, item);
        }

        public void Bind(PluginRegistration context, IDocumentEditor item)
        {
            Apply(context, item);
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return default(PluginInstanceModuleType); }
        }
    }
}
