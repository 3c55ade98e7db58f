/*
 * Shows the value under the pointer in a level view's status bar while hovering. The behaviour is
 * idle, so nothing can be dragged. On enter and on move it maps the pointer's vertical position
 * into the y-axis range, converts the point to world and then display coordinates, and shows the
 * point together with that value. Leaving clears the status text. All three dependencies are
 * required, and a null one throws ArgumentNullException.
 */
using S4.Ascommon.Utils.Cs.Internal;
using System;

namespace LineArrayPlugin
{
    internal class LevelCurveDragHandler : EditHandleBase
    {
        private readonly IDrawingListener statusBar;
        private readonly IExtentSource projectionPlane;
        private readonly IRangeValue rangeQuery;

        public LevelCurveDragHandler(IDrawingListener drawingListener, IExtentSource extentSource, IRangeValue range) : base(new ToolOption("foo", ActionKind.Custom))
        {
            if (drawingListener == null)
            {
                throw new ArgumentNullException("statusBar");
            }
            if (extentSource == null)
            {
                throw new ArgumentNullException("projectionPlane");
            }
            if (range == null)
            {
                throw new ArgumentNullException("levelViewYAxisMinMaxValuesQuery");
            }
            statusBar = drawingListener;
            projectionPlane = extentSource;
            rangeQuery = range;
            Behavior = new IdleBehavior();
        }

        public override void OnEnter(FrameInfo frame, Point2D point)
        {
            ShowValueAt(point);
        }

        public override void OnMove(FrameInfo frame, Point2D point)
        {
            ShowValueAt(point);
        }

        private void ShowValueAt(Point2D point)
        {
            // Y is treated as a 0 to 1 fraction of the axis range. For example, with Min -40, Max
            // 0 and Y 0.25, the value is -40 + 40 × 0.25 = -30.
            double value = rangeQuery.Min + (rangeQuery.Max - rangeQuery.Min) * point.Y;
            IPosition position = projectionPlane.Extent.ToWorld(point);
            double x = ConversionMath.ToDisplayX(position.X);
            double y = ConversionMath.ToDisplayY(position.Y);
            statusBar.ShowPoint2DWithValue(new Point2D(x, y), value);
        }

        public override void OnLeave(FrameInfo frame, Point2D point)
        {
            statusBar.ClearText();
        }
    }
}
