using S4.Plugin.VirtualDSP.OutputFilters;

// The halves of the output-filter module bindings that hand a sound source's output channels and
// output-filter access to a plugin instance that declares the VirtualDSP.OutputFilters section.
namespace LineArrayPlugin
{
    internal partial class InstanceModuleBinder
    {
        private void BindChannels(PluginRegistration registration, IWorkspaceItem item)
        {
            if (!registration.Sections.Contains("VirtualDSP.OutputFilters"))
            {
                return;
            }

            registration.Sections.InjectModel<IOutputChannelsAccess>(factory.GetChannels(item));
        }
    }

    internal partial class ModuleAttacher
    {
        private void AttachFilter(PluginRegistration registration, IWorkspaceItem item)
        {
            if (!registration.Sections.Contains("VirtualDSP.OutputFilters"))
            {
                return;
            }

            registration.Sections.InjectModel<IOutputFilterAccess>(factory.GetFilter(item));
        }
    }
}
