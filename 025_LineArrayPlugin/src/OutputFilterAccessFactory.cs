/*
 * Returns a new FilterAccess bound to the given workspace item on each call, and keeps no state.
 */
using System.ComponentModel.Composition;
using S4.Plugin.VirtualDSP.OutputFilters;


namespace LineArrayPlugin
{
    [Export]
    internal class OutputFilterAccessFactory : IOutputFilterProvider
    {
        public IOutputFilterAccess GetFilter(IWorkspaceItem item)
        {
            return new FilterAccess(item);
        }
    }
}
