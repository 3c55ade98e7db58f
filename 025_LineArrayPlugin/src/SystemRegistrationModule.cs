/*
 * Sends both workspace item kinds to Register with the registration context, and keeps a position
 * provider and a finder for that step. ModuleType returns the enum default, so ModuleTypeGroups
 * places this binding in the first group, ahead of types such as FilterData or Persistence.
 */
using S4.Plugin;
using S4.Plugin.SecondaryProperties;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class SystemRegistrationModule : IModuleBinding<IToolWorkspace>, IModuleBinding<IDocumentEditor>
    {
        private readonly IPositionProvider positionProvider;
        private readonly IFinder22 dataProcessor;

        public SystemRegistrationModule(IPositionProvider secondaryPropertyApplicationService, IFinder22 dataProcessor)
        {
            this.dataProcessor = dataProcessor;
            positionProvider = secondaryPropertyApplicationService;
        }
        /// <summary>
        /// Both Bind overloads call the same Register, differing only in item type.
        /// </summary>
        public void Bind(PluginRegistration context, IToolWorkspace item)
        {
            Register(context, item);
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return default(PluginInstanceModuleType); }
        }

        public void Bind(PluginRegistration context, IDocumentEditor arrayAndChoiceData)
        {
            Register(context, arrayAndChoiceData);
        }
    }
}
