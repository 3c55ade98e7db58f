/*
 * Wraps each module configuration in a new UnitSystemAdapter, creating a fresh instance on every
 * call.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    class ModuleFactory : IRecordFactory
    {
        public IModule CreateRecord(ModuleConfiguration configuration)
        {
            return new UnitSystemAdapter(configuration);
        }
    }
}
