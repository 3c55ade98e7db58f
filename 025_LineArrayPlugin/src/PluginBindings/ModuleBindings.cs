using S4.Plugin.LineArrayElements;
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.LineArraySplayAngles;
using S4.Plugin.LineArraySuspension;
using S4.Plugin.LineArraySuspension_v02;
using S4.Plugin.PositionOrientation;
using S4.Plugin.SecondaryProperties;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.UndoHistory;
using S4.Plugin.Units;

// The halves of the module bindings that hand the host's models to a plugin instance. Each binding
// serves one SDK section and does nothing for a plugin that does not declare it.
namespace LineArrayPlugin
{
    partial class FactoryRegistrationModule
    {
        /// <summary>
        /// Adds the plugin's secondary-properties page to the pages shown for the item.
        /// </summary>
        private void Register(PluginRegistration context, IWorkspaceItem item)
        {
            if (!context.Sections.Contains("SecondaryProperties"))
            {
                return;
            }

            ISecondaryPropertiesController controller = context.Sections.GetModel<ISecondaryPropertiesController>();
            registration.Add(factory.ApplySecondary(controller, item));
        }
    }

    partial class SystemRegistrationModule
    {
        /// <summary>
        /// Gives the plugin read and write access to the item's position and orientation.
        /// </summary>
        private void Register(PluginRegistration context, IWorkspaceItem item)
        {
            if (!context.Sections.Contains("PositionOrientation"))
            {
                return;
            }

            context.Sections.InjectModel<IPositionOrientation>(positionProvider.GetPositionOrientation(dataProcessor.Find(item)));
        }
    }

    partial class ModuleDisposalPlugin
    {
        /// <summary>
        /// Gives the plugin the unit system; the adapter is disposed when the item is removed.
        /// </summary>
        private void Apply(PluginRegistration context, IWorkspaceItem item)
        {
            if (!context.Sections.Contains("Units"))
            {
                return;
            }

            IModule module = recordFactory.CreateRecord(recordHolder.Record);
            context.Sections.InjectModel<IUnitSystem>((IUnitSystem)module);
            item.Run(module.Dispose);
        }
    }

    partial class UndoRestorePointModule
    {
        /// <summary>
        /// Marks an undo point named after the plugin, before the plugin changes the item.
        /// </summary>
        private void CreateRestorePoint(PluginRegistration context)
        {
            undoHistory.CreateRestorePoint(context.Name, string.Empty);
        }
    }

    partial class SoundSourceConfigModule
    {
        public void Bind(PluginRegistration registration, IToolWorkspace item)
        {
            if (registration.Sections.Contains("LineArraySuspension"))
            {
                registration.Sections.InjectModel<ILineArraySuspension>(suspensionProvider.GetSuspensionData(item));
            }
        }
    }

    partial class SoundSourceSettingsModule
    {
        public void Bind(PluginRegistration registration, IToolWorkspace item)
        {
            if (registration.Sections.Contains("LineArraySuspension_v02"))
            {
                registration.Sections.InjectModel<ILineArraySuspension_v02>(suspensionProvider.GetSuspension(item));
            }
        }
    }

    partial class SoundSourceFilterDataModule
    {
        public void Bind(PluginRegistration registration, IToolWorkspace item)
        {
            if (registration.Sections.Contains("SystemDefinitionFilterData"))
            {
                registration.Sections.InjectModel<ISystemDefinitionFilterData>(filterDataProvider.GetSystemFilter(item.Tool.Payload));
            }
        }
    }

    partial class SoundSourceModuleFactory
    {
        public void Bind(PluginRegistration registration, IToolWorkspace item)
        {
            if (registration.Sections.Contains("LineArrayElements"))
            {
                registration.Sections.InjectModel<ILineArrayElements>(lineArrayElementProvider.GetElements(item));
            }
        }
    }

    partial class SoundSourceModuleProvider
    {
        /// <summary>
        /// The mechanics and the splay angles share one angle source over the item's boxes.
        /// </summary>
        public void Bind(PluginRegistration registration, IToolWorkspace item)
        {
            bool mechanics = registration.Sections.Contains("LineArrayMechanics");
            bool splayAngles = registration.Sections.Contains("LineArraySplayAngles");
            if (!mechanics && !splayAngles)
            {
                return;
            }

            IElementAngleSource angles = elementFactory.CreateElements(dataProcessor.Find(item), item.Selection.Options);
            if (mechanics)
            {
                registration.Sections.InjectModel<ILineArrayMechanics>(mechanicsProvider.GetMechanics(angles));
            }

            if (splayAngles)
            {
                registration.Sections.InjectModel<ILineArraySplayAngles>(splayAngleProvider.GetSplayAngles(angles));
            }
        }
    }

    partial class PluginModuleAdapter
    {
        /// <summary>
        /// The output-channel change operation comes from the plugin and is applied to the item.
        /// </summary>
        public void Bind(PluginRegistration registration, IToolWorkspace item)
        {
            if (registration.Sections.Contains("VirtualDSP.ChangeOutCountOp"))
            {
                outputChangeHandler.ApplyOutputChange(item, registration.Sections.GetModel<S4.Plugin.VDSP.ChangeOutCountOp.IChangeOutputsOperation>());
            }
        }
    }

    internal partial class LineArrayModuleHandler
    {
        /// <summary>
        /// Gives the plugin the project's audience areas.
        /// </summary>
        private void Run(PluginRegistration registration, IWorkspaceItem item)
        {
            if (registration.Sections.Contains("AudienceAreas"))
            {
                registration.Sections.InjectModel(audienceAreaProvider.GetAudienceAreas());
            }
        }
    }
}
