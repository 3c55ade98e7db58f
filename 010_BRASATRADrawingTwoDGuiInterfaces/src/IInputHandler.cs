/*
 * Receives pointer, button, key, range, cancel and reset events for its owning Element;
 * IDocumentModel.SetInputHandler installs it.
 */
using BRASATRA.Core;
using BRASATRA.Geometry;

namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    public interface IInputHandler
    {
        Element Owner { get; }
        void OnButtonPressed(MouseButton button);
        void OnButtonReleased(MouseButton button);
        void OnButtonHeld(MouseButton button);
        void OnCancel();
        void OnRangeSelected(Point2D start, Point2D end);
        void OnReset();
        void OnKeyDown(ToolKind key);
        void OnKeyUp(ToolKind key);
        /// <summary>
        /// The holder comes back through an out parameter next to a bool, so callers should read
        /// pending only when the result is true.
        /// </summary>
        bool TryGetPending(out IItemCollectionHolder pending);
        void OnTargetChanged(Element target);
        void OnPointerMoved(double x, double y);
    }
}
