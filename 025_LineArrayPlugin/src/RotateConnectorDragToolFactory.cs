namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the discrete rotate handle of a sound source's connector (a row): a
    /// RotateConnectorDragTool that highlights the source in the highlighted objects and shows
    /// the dragged connector in the dragged objects.
    /// </summary>
    internal class RotateConnectorDragToolFactory : IBranchBuilderFrom
    {
        private readonly IStepControl updateSuspender;
        private readonly IObjectCollection highlightingSelection;
        private readonly IObjectCollection draggedSelection;
        private readonly IRecordSource recordSource;
        private readonly ISlider slider;
        private readonly UndoRedoHandler undoRedo;

        public RotateConnectorDragToolFactory(IStepControl updateSuspender, IObjectCollection highlightingSelection, IObjectCollection draggedSelection, IRecordSource recordSource, ISlider slider, UndoRedoHandler undoRedo)
        {
            this.updateSuspender = updateSuspender;
            this.highlightingSelection = highlightingSelection;
            this.draggedSelection = draggedSelection;
            this.recordSource = recordSource;
            this.slider = slider;
            this.undoRedo = undoRedo;
        }

        public IDragTool BuildBranchFrom(IRowItem row, ParentPosition position, IExtentSource extent)
        {
            return new RotateConnectorDragTool(row, extent, updateSuspender, highlightingSelection, draggedSelection, recordSource, position, slider, undoRedo);
        }
    }
}
