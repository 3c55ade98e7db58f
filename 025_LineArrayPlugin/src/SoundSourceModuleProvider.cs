/*
 * Binding for tool workspaces only that holds four collaborators: a finder, an element factory, a
 * mechanics provider and a splay angle provider. The constructor stores them without null checks.
 * ModuleType returns the enum default, which places it in the first group of ModuleTypeGroups.
 */
using S4.Plugin;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class SoundSourceModuleProvider : IModuleBinding<IToolWorkspace>
    {
        private readonly IFinder22 dataProcessor;
        private readonly IElementFactory elementFactory;
        private readonly IMechanicsProvider mechanicsProvider;
        private readonly ISplayAngleProvider splayAngleProvider;

        public SoundSourceModuleProvider(IFinder22 dataProcessor, IElementFactory soundSourceDataService, IMechanicsProvider soundSourceFactory, ISplayAngleProvider dataPort)
        {
            elementFactory = soundSourceDataService;
            mechanicsProvider = soundSourceFactory;
            splayAngleProvider = dataPort;
            this.dataProcessor = dataProcessor;
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return default(PluginInstanceModuleType); }
        }
    }
}
