/*
 * For either item kind, passes the registration's persistence model to the item, but only when the
 * registration contains a "Persistence" section; otherwise nothing happens. ModuleType Persistence
 * places this binding after the default-typed ones.
 */
using S4.Plugin;
using S4.Plugin.Persistence;
using System.ComponentModel.Composition;
using System.Linq;
using PersistentData = S4.Plugin.Persistence.IPersistentData;

namespace LineArrayPlugin
{
    [Export]
    class PersistencePluginModule : IModuleBinding<IToolWorkspace>, IModuleBinding<IDocumentEditor>
    {
        public void Bind(PluginRegistration loadSaveProcessContext, IToolWorkspace soundSource)
        {
            Persistent(loadSaveProcessContext, soundSource);
        }

        public void Bind(PluginRegistration loadSaveProcessContext, IDocumentEditor array)
        {
            Persistent(loadSaveProcessContext, array);
        }

        private static void Persistent(PluginRegistration context, IWorkspaceItem item)
        {
            if (!context.Sections.Contains("Persistence"))
            {
                return;
            }

            PersistentData persistentData = context.Sections.GetModel<PersistentData>();
            // A null registration name is stored under the empty-string key instead.
            string name = context.Name ?? "";

            ((IPersistenceTarget)item).SaveData(name, persistentData);
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return PluginInstanceModuleType.Persistence; }
        }
    }
}
