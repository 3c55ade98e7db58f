/*
 * Presents a menu entry's options in an editor view as a selectable list and keeps the view and
 * the entry's default option in step. The constructor fills the view with the option labels,
 * selects the current default, and subscribes in both directions. When the entry is activated, the
 * view's selection is refreshed from the default. A choice in the view writes the default back and
 * records an undo state. Dispose removes both subscriptions.
 */
using BRASATRA.Focus.GUI.Interfaces;
using System;
using System.Linq;

namespace LineArrayPlugin
{
    internal class FilterSelectionPresenter : IFilterSelectionPresenter, IDisposable
    {
        private readonly IMenuEntry settings;
        private readonly UndoRedoHandler undoRedo;
        private readonly Geometry.IEditorView editorView;

        public FilterSelectionPresenter(IMenuEntry inputFilterSettings, Geometry.IEditorViewFactory editorViewFactory, UndoRedoHandler undoRedoHandler)
        {
            Guard.NotNull(inputFilterSettings, "inputFilterSettings");
            Guard.NotNull(editorViewFactory, "editorViewFactory");
            Guard.NotNull(undoRedoHandler, "undoRedoHandler");
            settings = inputFilterSettings;
            undoRedo = undoRedoHandler;
            editorView = editorViewFactory.Create();
            editorView.Title = settings.Caption;
            editorView.SetItems(Options.Select((IDisplayable option) => option.Label));
            UpdateSelectedIndex();
            settings.Activated += UpdateSelectedIndex;
            editorView.SelectionChanged += OnViewSelectionChanged;
        }

        /// <summary>
        /// The options list is rebuilt on every access, so indexes are always taken against the
        /// entry's current options.
        /// </summary>
        private System.Collections.Generic.List<IDisplayable> Options => settings.Options.ToList();

        public object View => editorView.GetControl();

        public void Dispose()
        {
            settings.Activated -= UpdateSelectedIndex;
            editorView.SelectionChanged -= OnViewSelectionChanged;
        }

        private void OnViewSelectionChanged()
        {
            // The view's selected index picks the option. A new undo state is saved only when the
            // default actually changes, so selecting the current default again adds nothing.
            IDisplayable selected = Options[editorView.SelectedIndex];
            if (settings.DefaultOption != selected)
            {
                settings.DefaultOption = selected;
                undoRedo.SaveState();
            }
        }

        private void UpdateSelectedIndex()
        {
            // With no default, the view's selection is left as it is. A default that is not among
            // the options gives IndexOf a result of -1.
            if (settings.DefaultOption != null)
            {
                editorView.SelectedIndex = Options.IndexOf(settings.DefaultOption);
            }
        }
    }
}
