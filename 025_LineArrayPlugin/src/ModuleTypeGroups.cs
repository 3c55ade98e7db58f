/*
 * Orders the module bindings for one workspace item type so that bindings whose ModuleType is the
 * enum default come first and all others follow. Each group keeps its input order; for example,
 * inputs Persistence A, default B, FilterData C, default D come out as B, D, A, C.
 */
using S4.Plugin;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    [Export]
    class ModuleTypeGroups<T> : IModuleBindingSet<T> where T : IWorkspaceItem
    {
        private readonly IEnumerable<IModuleBinding<T>> bindings;

        public ModuleTypeGroups(IEnumerable<IModuleBinding<T>> values)
        {
            Guard.NotNull(values, nameof(values));

            IEnumerable<IModuleBinding<T>> soundSourcePluginInstanceExportValues = values.Where(_ => _.ModuleType == default(PluginInstanceModuleType));
            IEnumerable<IModuleBinding<T>> nonSoundSourcePluginInstanceExportValues = values.Where(_ => _.ModuleType != default(PluginInstanceModuleType));

            // Both Where filters are deferred, so each enumeration of Bindings walks values twice
            // and reads ModuleType again.
            bindings = soundSourcePluginInstanceExportValues.Concat(nonSoundSourcePluginInstanceExportValues);
        }

        public IEnumerable<IModuleBinding<T>> Bindings
        {
            get { return bindings; }
        }
    }
}
