/*
 * Declares the state object that the GUI reads and edits: selection by index, geometry values,
 * style and visibility flags, the displayed items and references, and the input handler that
 * receives events. IStateFactory.CreateState produces one.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Core;
using BRASATRA.Geometry;

namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public interface IDocumentModel
    {
        bool IsEnabled { get; set; }
        IEnumerable<int> SelectedIndices { get; }
        /// <summary>
        /// Selection changes only through these two calls and is read back through SelectedIndices.
        /// </summary>
        void SelectIndex(int index);
        void DeselectIndex(int index);
        BoundingBox Bounds { get; }
        DoubleQuad Rect { get; set; }
        IntQuad GridRect { get; set; }
        StyleKind Style { get; set; }
        double Scale { get; set; }
        double Offset { get; set; }
        LineStyle Mode { get; set; }
        double Width { get; }
        double Height { get; }
        /// <summary>
        /// The event carries no arguments, so a handler must read the properties again to learn the
        /// new state.
        /// </summary>
        event Action Changed;
        ContentModel Content { get; }
        BrushInfo Color { get; set; }
        bool IsVisible { get; set; }
        bool IsLocked { get; set; }
        void SetCommand(CommandKind command);
        void SetItems(IEnumerable<IDocumentNode> items);
        void SetReferences(IEnumerable<Element> references);
        object Snapshot();
        void SetInputHandler(IInputHandler handler);
        void Attach(Element element);
        bool IsDirty { get; set; }
        int Count { get; set; }
    }
}
