/*
 * Creates an undo restore point from the registration context whenever either workspace item kind
 * is bound; the item itself is not used. ModuleType returns the enum default, so the binding sorts
 * into the first group.
 */
using S4.Plugin;
using S4.Plugin.UndoHistory;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    partial class UndoRestorePointModule : IModuleBinding<IToolWorkspace>, IModuleBinding<IDocumentEditor>
    {
        private readonly IUndoHistory undoHistory;

        public UndoRestorePointModule(IUndoHistory undoHistory)
        {
            // The history is checked with Guard.NotNull before it is stored.
            Guard.NotNull(undoHistory, nameof(undoHistory));

            this.undoHistory = undoHistory;
        }

        public void Bind(PluginRegistration context, IToolWorkspace item)
        {
            CreateRestorePoint(context);
        }

        public PluginInstanceModuleType ModuleType
        {
            get { return default(PluginInstanceModuleType); }
        }

        public void Bind(PluginRegistration context, IDocumentEditor item)
        {
            CreateRestorePoint(context);
        }
    }
}
