/*
 * Turns a sound-source connection into a draggable edit handle whose drag area follows the
 * connection. The constructor builds the drag behaviour, sizes its bounds from the connection, and
 * then re-sizes them whenever the connection raises Changed. Hovering the handle adds the
 * connection's payload to the shared selection, and leaving removes it again. Dispose must be
 * called to detach from the connection's Changed event.
 */
using S4.Ascommon.Utils.Cs.Internal;
using System;

namespace LineArrayPlugin
{
    internal class CurveEditHandler : EditHandleBase, IDragTool, ITool, IDisposable
    {
        private readonly IConnection connection;
        private readonly IObjectCollection selection;
        private DragBehavior dragBehavior;

        public CurveEditHandler(IConnection soundSource, IObjectCollection selectedObjects) : base(new ToolOption("foo", ActionKind.Custom))
        {
            connection = soundSource;
            selection = selectedObjects;
            // The behaviour must exist before UpdateBounds runs, because UpdateBounds writes into
            // dragBehavior and would hit a null reference otherwise.
            CreateBehavior();
            UpdateBounds();
            connection.Changed += UpdateBounds;
        }

        private void CreateBehavior()
        {
            dragBehavior = new DragBehavior(default(BoundingBox2), Axis.None, 0.0, Axis.Vertical);
            Behavior = dragBehavior;
        }

        private void UpdateBounds()
        {
            // The bounds span Dx to Dy horizontally and 0 to 1 vertically, so the handle covers
            // the same strip as the background drawn for this connection.
            dragBehavior.Bounds = new BoundingBox2(new Point2D(connection.Dx, 0.0), new Point2D(connection.Dy, 1.0));
        }

        public override void OnEnter(FrameInfo frame, Point2D point)
        {
            selection.Add(connection.Payload);
        }

        public override void OnLeave(FrameInfo frame, Point2D point)
        {
            selection.Remove(connection.Payload);
        }

        public void Dispose()
        {
            connection.Changed -= UpdateBounds;
        }
    }
}
