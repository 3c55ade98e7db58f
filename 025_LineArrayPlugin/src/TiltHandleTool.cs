/*
 * Drag tool that draws a dimension starting at the drag point. Drag start suspends updates, sets
 * the dragging flag and creates a near-zero-length dimension in the container at the transformed
 * pointer. Drag moves stretch whichever end lies on the pointer's side of the origin. Drag end
 * resumes updates, updates the container, sets the final end and raises Updated. A click only
 * raises Updated. The dragging flag makes start, move and end throw when they come out of order.
 */
using BRASATRA.Drawing.TwoD;
using S4.Geometry.TwoD;
using S4.GUI.Interfaces.GuiElementActions;
using S4.GUI.Interfaces.GuiElementActions.Connectors;
using S4.Utils.TwoD;
using System;

namespace LineArrayPlugin
{
    internal sealed class TiltHandleTool : ZoneShapeBase, IUpdatablePort, ITool
    {
        private const int HandleOffset = 2;
        private readonly IItemContainer container;
        private readonly IGeometryCalculator calculator;
        private readonly IStepControl updateSuspender;
        private readonly IPointTransform pointTransform;
        private bool dragging;
        private IEditableItem dimension;
        private Point2D dragOrigin;
        /// <summary>
        /// True means the Foreground end follows the pointer; false means the Background end does.
        /// It is reset to true on each drag start.
        /// </summary>
        private bool extendsRight = true;
        public TiltHandleTool(IItemContainer container, IGeometryCalculator calculator, IStepControl updateSuspender,
            IPointTransform pointTransform, ISlider slider) : base(
                new[] {
                         new ToolOption("Hover", ActionKind.Hover),
                          new ToolOption("LMB Drag", ActionKind.LeftDrag),
                          new ToolOption("RMB Click", ActionKind.RightClick)
                       },
                slider)
        {
            this.container = container;
            this.calculator = calculator;
            this.updateSuspender = updateSuspender;
            this.pointTransform = pointTransform;
            this.DragBehaviour = new IdleBehavior();
        }
        public event Action Updated;
        public override void OnHoverEnter(FrameInfo frame, Point2D position)
        {
            this.Layout.Position = CursorKind.Hand;
        }
        public override void OnDragStart(FrameInfo frame, Point2D position)
        {
            this.updateSuspender.StepUp();
            this.BeginDrag();
            this.SetOrigin(this.pointTransform.Transform(position));
            this.CreateDimensionAt(this.pointTransform.Transform(position));
        }
        public override void OnDragMove(FrameInfo frame, Point2D position)
        {
            this.EnsureDragging();
            this.UpdateDimension(this.pointTransform.Transform(position));
        }
        public override void OnDragEnd(FrameInfo frame, Point2D position)
        {
            // The last UpdateDimension runs after EndDrag has cleared the flag and updated the
            // container.
            this.updateSuspender.StepDown();
            this.EndDrag();
            this.UpdateDimension(this.pointTransform.Transform(position));
            EventHelper.Raise(this.Updated);
        }
        public override void OnClick(FrameInfo frame, Point2D position)
        {
            EventHelper.Raise(this.Updated);
        }
        private void SetOrigin(Point2D position)
        {
            this.dragOrigin = position;
            this.extendsRight = true;
        }
        private void CreateDimensionAt(Point2D position)
        {
            // The 0.0001 step in X gives the two ends distinct points pointing right, which
            // matches extendsRight = true.
            this.dimension = this.calculator.CreateDimension(position,
                position.WithX(position.X + 0.0001), this.container);
        }
        private void EnsureDragging()
        {
            if (!this.dragging)
            {
                throw new Exception("invalid");
            }
        }
        private void BeginDrag()
        {
            if (this.dragging)
            {
                throw new Exception("invalid");
            }
            this.dragging = true;
        }
        private void EndDrag()
        {
            if (!this.dragging)
            {
                throw new Exception("invalid");
            }
            this.dragging = false;
            this.container.Update();
        }
        /// <summary>
        /// X equal to the origin counts as right. When the side changes, the ends are reset around
        /// the origin, and the moving end is then set to the pointer. Example with origin (5,0): a
        /// pointer at (3,1) flips left, so Foreground becomes (5,0) and Background ends at (3,1). A
        /// pointer at (7,0) flips back, so Background becomes (5,0) and Foreground becomes (7,0).
        /// </summary>
        private void UpdateDimension(Point2D position)
        {
            bool right = position.X >= this.dragOrigin.X;
            if (right != this.extendsRight)
            {
                this.extendsRight = right;
                if (this.extendsRight)
                {
                    this.dimension.Foreground = this.dragOrigin + new Point2D(2d, 0d);
                    this.dimension.Background = this.dragOrigin;
                }
                else
                {
                    this.dimension.Background = this.dragOrigin + new Point2D(-2d, 0d);
                    this.dimension.Foreground = this.dragOrigin;
                }
            }
            if (this.extendsRight)
            {
                this.dimension.Foreground = position;
            }
            else
            {
                this.dimension.Background = position;
            }
        }
    }
}
