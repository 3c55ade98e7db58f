/*
 * Creates a new filter selection presenter for each menu entry asked for. All of them share one
 * editor view factory and one undo/redo handler, which are supplied to the constructor.
 */
using BRASATRA.Focus.GUI.Interfaces;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class FilterSelectionPresenterFactory : IFinder
    {
        private readonly Geometry.IEditorViewFactory editorViewFactory;
        private readonly UndoRedoHandler undoRedoHandler;

        public FilterSelectionPresenterFactory(Geometry.IEditorViewFactory viewFactory, UndoRedoHandler undoRedo)
        {
            editorViewFactory = viewFactory;
            undoRedoHandler = undoRedo;
        }

        public IFilterSelectionPresenter Find(IMenuEntry inputFilterSettings)
        {
            return new FilterSelectionPresenter(inputFilterSettings, editorViewFactory, undoRedoHandler);
        }
    }
}
