/*
 * Binds the line-array plugin to a workspace as a local module. Both entry points cast their
 * argument to IWorkspaceItem and hand it to the Run overload that takes one.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal partial class LineArrayModuleHandler : IModuleBinding<IToolWorkspace>
    {
        private readonly IAudienceAreaProvider audienceAreaProvider;

        public LineArrayModuleHandler(IAudienceAreaProvider audienceAreaProvider)
        {
            this.audienceAreaProvider = audienceAreaProvider;
        }

        public S4.Plugin.PluginInstanceModuleType ModuleType { get { return S4.Plugin.PluginInstanceModuleType.Local; } }

        public void Bind(PluginRegistration registration, IToolWorkspace workspace)
        {
            // The explicit cast selects the IWorkspaceItem overload and throws
            // InvalidCastException if the workspace does not implement that interface.
            Run(registration, (IWorkspaceItem)workspace);
        }

        public void Run(PluginRegistration registration, IDocumentEditor editor)
        {
            Run(registration, (IWorkspaceItem)editor);
        }
    }
}
