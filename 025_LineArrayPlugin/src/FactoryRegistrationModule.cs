/*
 * Registers both workspace item kinds through a single step: each Bind overload passes the plugin
 * registration and the item to Register. ModuleType reports FilterData rather than the enum
 * default, so ModuleTypeGroups lists this binding after the default-typed ones.
 */
using S4.Core;
using S4.Plugin;
using S4.Plugin.SystemDefinitionFilterData;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class FactoryRegistrationModule : IModuleBinding<IToolWorkspace>, IModuleBinding<IDocumentEditor>
    {
        private readonly IKeyValueWriter registration;
        private readonly ISecondaryPropertiesWriter factory;

        public FactoryRegistrationModule(IKeyValueWriter registration, ISecondaryPropertiesWriter factory)
        {
            // Both writers are checked with Guard.NotNull before either one is stored.
            Guard.NotNull(registration, nameof(registration));
            Guard.NotNull(factory, nameof(factory));

            this.factory = factory;
            this.registration = registration;
        }

        public void Bind(PluginRegistration context, IToolWorkspace item)
        {
            Register(context, item);
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return PluginInstanceModuleType.FilterData; }
        }

        public void Bind(PluginRegistration context, IDocumentEditor item)
        {
            Register(context, item);
        }
    }
}
