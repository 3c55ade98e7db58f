/*
 * Adapts the undo handler to IUndoHistory: creating a restore point creates a plain undo point.
 */
using S4.Plugin.UndoHistory;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    class UndoHistoryAdapter : IUndoHistory
    {
        private readonly UndoRedoHandler undoRedo;

        public UndoHistoryAdapter(UndoRedoHandler undoRedoService)
        {
            undoRedo = undoRedoService;
        }

        public void CreateRestorePoint(string name, string description)
        {
            // The name and description are not passed on.
            undoRedo.CreateUndoPoint();
        }
    }
}
