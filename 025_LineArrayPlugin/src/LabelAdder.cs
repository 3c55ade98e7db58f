/*
 * Builds a new receiver at a 3D position, drags it toward a 2D offset, optionally binds it to the
 * target's diagram element, numbers it and adds it to the context's strokes.
 */
using System.Drawing;
using System.Linq;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    internal class LabelAdder : IPlacementWriter
    {
        private IDocumentContext context;

        public LabelAdder(IDocumentContext context)
        {
            this.context = context;
        }

        public void AddLabel(Point3D position, Point2D offset, IEditableItem target)
        {
            ReceiverModel receiver = new ReceiverModel();
            receiver.hogo = null;
            // The end point is the position shifted by the offset in X and Y; for example (2,3)
            // plus (1,-1) gives (3,2).
            PointF end = new PointF((float)position.X + (float)offset.X, (float)position.Y + (float)offset.Y);
            receiver.hogo = new PointF((float)position.X, (float)position.Y);
            receiver.Drag(new PointF((float)position.X, (float)position.Y), end, null, false);
            receiver.hogo = position.Z;
            if (target != null)
            {
                // Matches elements whose Content equals the target's Key; First throws if none
                // matches.
                IElement2 element = context.Diagram.GetItems().First(e => e.Content == target.Key);
                receiver.hogo = element;
            }

            // The number is one past the stroke count, read before AddStroke below increases it.
            receiver.hogo = context.Strokes.Count + 1;
            context.AddStroke(receiver);
            // Called only after the receiver has been added, with this adder as the sender and the
            // FromGUI stage.
            receiver.tlpj(this, AccessFlags.pcam, ProjectChangedStage.FromGUI);
        }
    }
}
