using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Edits an area the zone ends (a locked profile line): it is edited as any area
    /// (AreaPresenter), but its end stays where the zone ends, so an edit of the end distance,
    /// the length or the angle is followed by the area taking the zone's end again, and the view
    /// shows the end the area keeps.
    /// </summary>
    internal class SourceEditTransactionFactory : IEditTransactionFactory
    {
        private readonly global::Geometry.IAreaViewFactory viewFactory;
        private readonly IHistory zoneOperations;
        private readonly IDialogFactory labelsFactory;
        private readonly IFlagSetFactory coordinateHighlightingFactory;
        private readonly IObjectCollection highlightedObject;

        public SourceEditTransactionFactory(global::Geometry.IAreaViewFactory viewFactory, IHistory zoneOperations, IDialogFactory labelsFactory, IFlagSetFactory coordinateHighlightingFactory, IObjectCollection highlightedObject)
        {
            Guard.NotNull(viewFactory, "viewFactory");
            Guard.NotNull(zoneOperations, "zoneOperations");
            Guard.NotNull(labelsFactory, "labelsFactory");
            Guard.NotNull(coordinateHighlightingFactory, "coordinateHighlightingFactory");
            Guard.NotNull(highlightedObject, "highlightedObject");
            this.viewFactory = viewFactory;
            this.zoneOperations = zoneOperations;
            this.labelsFactory = labelsFactory;
            this.coordinateHighlightingFactory = coordinateHighlightingFactory;
            this.highlightedObject = highlightedObject;
        }

        public IEditTransaction BeginEdit(IEditableItem area)
        {
            return new LockedAreaEdit(new AreaPresenter(area, zoneOperations, viewFactory, labelsFactory, coordinateHighlightingFactory, highlightedObject));
        }

        /// <summary>
        /// Follows the presenter's own handlers (subscribed after them): once an edit moved the
        /// end, the area follows the zone again and the view shows where it ends.
        /// </summary>
        private class LockedAreaEdit : IEditTransaction
        {
            private readonly AreaPresenter presenter;
            private readonly global::Geometry.IAreaEditView view;

            public LockedAreaEdit(AreaPresenter presenter)
            {
                this.presenter = presenter;
                view = (global::Geometry.IAreaEditView)presenter.Result;
                view.ForegroundXEdited += OnEndEdited;
                view.LengthEdited += OnEndEdited;
                view.AngleEdited += OnEndEdited;
            }

            public global::Geometry.IAreaView Result => presenter.Result;

            public IEditableItem Target => presenter.Target;

            public void Undo()
            {
                presenter.Undo();
            }

            public void Redo()
            {
                presenter.Redo();
            }

            public void Dispose()
            {
                view.ForegroundXEdited -= OnEndEdited;
                view.LengthEdited -= OnEndEdited;
                view.AngleEdited -= OnEndEdited;
                presenter.Dispose();
            }

            private void OnEndEdited(double value)
            {
                IElement2 element = Target.Payload as IElement2;
                if (element == null)
                {
                    return;
                }
                element.Reflow();
                Target.Update();
            }
        }
    }
}
