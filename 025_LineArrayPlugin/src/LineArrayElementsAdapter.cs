/*
 * Applies a new set of element angles to the workspace, but only after the angle validator accepts
 * them against the workspace viewport. Rejected input shows an error message box and leaves the
 * workspace untouched. Accepted input is rendered between BeginCompoundOperation and
 * EndCompoundOperation on the undo handler, so all the angle updates sit inside one compound
 * operation.
 */
using BRASATRA.Focus;
using S4.Plugin.LineArrayElements;
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    class LineArrayElementsAdapter : ILineArrayElements
    {
        private readonly IAngleValidator validator;
        private readonly IElementRenderer elementRenderer;
        private readonly ITimer messageBoxFactory;
        private readonly IToolWorkspace source;
        private readonly UndoRedoHandler undoRedo;

        public LineArrayElementsAdapter(IAngleValidator processor, IElementRenderer elementWithAngleCollectionFactory, ITimer messageDisplayService, IToolWorkspace soundSource, UndoRedoHandler undoRedoService)
        {
            validator = processor;
            elementRenderer = elementWithAngleCollectionFactory;
            messageBoxFactory = messageDisplayService;
            source = soundSource;
            undoRedo = undoRedoService;
        }

        public void SetElements(IEnumerable<IElementWithAngle> elements)
        {
            // A failed validation returns before the undo bracket opens, so no compound operation
            // is started for rejected input.
            if (!validator.Validate(elements, source.Viewport))
            {
                ShowInvalidElementsMessage();
                return;
            }

            // Begin and End enclose exactly the one UpdateAngles call, and End runs only after it
            // returns.
            undoRedo.BeginCompoundOperation();
            elementRenderer.UpdateAngles(elements, source);
            undoRedo.EndCompoundOperation();
        }

        private void ShowInvalidElementsMessage()
        {
            // The message box settings come from the timer field, and Show is called only after
            // title, icon, default button and text have all been set.
            var messageBoxSupplies = messageBoxFactory.CreateDefaultMessageBoxSupplies();
            messageBoxSupplies.Title = Strings.sesq;
            messageBoxSupplies.Icon = MessageIcon.Error;
            messageBoxSupplies.DefaultButton = MessageButtons.Ok;
            // Four resource strings are joined with two newlines between each, which puts a blank
            // line between the paragraphs.
            messageBoxSupplies.Message = Strings.seso + Environment.NewLine + Environment.NewLine + Strings.sesm + Environment.NewLine + Environment.NewLine + Strings.sesp;
            messageBoxSupplies.Show();
        }
    }
}
