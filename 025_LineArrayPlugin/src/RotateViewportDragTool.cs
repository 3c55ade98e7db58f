using System;
using S4.Utils.TwoD;

namespace LineArrayPlugin
{
    /// <summary>
    /// Continuous rotate handle of a rotatable view of a sound source (an IViewport, whose Scale is
    /// its turn in radians): dragging turns it by the angle the pointer sweeps about its pivot (the
    /// start of its header, else its origin) in the view, counted about the view's normal and
    /// signed by the side its axis points to. Hovering highlights the source; the turn is
    /// committed to undo once, at drag end.
    /// </summary>
    internal class RotateViewportDragTool : ZoneShapeBase, IDragTool, ITool, IDisposable
    {
        private readonly IViewport viewport;
        private readonly IExtentSource projection;
        private readonly IStepControl updateSuspender;
        private readonly IObjectCollection highlightingSelection;
        private readonly UndoRedoHandler undoRedo;
        private bool dragging;
        private double startAngle;
        private double startScale;

        public RotateViewportDragTool(IViewport viewport, IExtentSource projection, IStepControl updateSuspender, IObjectCollection highlightingSelection, ISlider slider, UndoRedoHandler undoRedo)
            : base(new[] { new ToolOption("LMB Drag", ActionKind.LeftDrag), new ToolOption("Hover", ActionKind.Hover) }, slider)
        {
            if (viewport == null)
            {
                throw new ArgumentNullException("viewport");
            }
            if (projection == null)
            {
                throw new ArgumentNullException("projection");
            }
            this.viewport = viewport;
            this.projection = projection;
            this.updateSuspender = updateSuspender;
            this.highlightingSelection = highlightingSelection;
            this.undoRedo = undoRedo;
        }

        public override void OnHoverEnter(FrameInfo frame, Point2D position)
        {
            if (viewport.Owner != null)
            {
                highlightingSelection.Add(viewport.Owner.Payload);
            }
            Layout.Position = CursorKind.Hand;
        }

        public override void OnHoverLeave(FrameInfo frame, Point2D position)
        {
            if (viewport.Owner != null)
            {
                highlightingSelection.Remove(viewport.Owner.Payload);
            }
        }

        public override void OnDragStart(FrameInfo frame, Point2D position)
        {
            if (dragging)
            {
                throw new Exception("irregular drag sequence");
            }
            dragging = true;
            // Paired with StepDown in OnDragEnd.
            updateSuspender.StepUp();
            startAngle = AngleOf(position);
            startScale = viewport.Scale;
        }

        public override void OnDragMove(FrameInfo frame, Point2D position)
        {
            if (!dragging)
            {
                throw new Exception("irregular drag sequence");
            }
            double swept = Math.IEEERemainder(AngleOf(position) - startAngle, 2d * Math.PI);
            viewport.Scale = startScale + (swept * AxisSign());
        }

        public override void OnDragEnd(FrameInfo frame, Point2D position)
        {
            if (!dragging)
            {
                throw new Exception("irregular drag sequence");
            }
            updateSuspender.StepDown();
            undoRedo.Commit();
            dragging = false;
        }

        public void Dispose()
        {
            if (viewport.Owner != null)
            {
                highlightingSelection.Remove(viewport.Owner.Payload);
            }
        }

        private Point2D Pivot()
        {
            IHeaderItem header = viewport.Owner;
            Point3D pivot = header != null ? header.Anchor.ToGlobal(header.Start) : viewport.Position.ToGlobal(IPosition.Origin());
            return projection.Extent.Map(pivot);
        }

        private double AngleOf(Point2D position)
        {
            Point2D direction = position - Pivot();
            return Angle2.FromVector(direction.X, direction.Y);
        }

        /// <summary>+1 when the view's axis points to the viewer's side of the view plane, else -1.</summary>
        private double AxisSign()
        {
            Point3D axis = viewport.Position.ToGlobal(viewport.Size) - viewport.Position.ToGlobal(IPosition.Origin());
            return axis * projection.Extent.Normal >= 0 ? 1d : -1d;
        }
    }

    /// <summary>Makes the continuous rotate handles of a sound source's views.</summary>
    internal class RotateViewportDragToolFactory : IBranchBuilder
    {
        private readonly IStepControl updateSuspender;
        private readonly IObjectCollection highlightingSelection;
        private readonly ISlider slider;
        private readonly UndoRedoHandler undoRedo;

        public RotateViewportDragToolFactory(IStepControl updateSuspender, IObjectCollection highlightingSelection, ISlider slider, UndoRedoHandler undoRedo)
        {
            this.updateSuspender = updateSuspender;
            this.highlightingSelection = highlightingSelection;
            this.slider = slider;
            this.undoRedo = undoRedo;
        }

        public IDragTool BuildBranch(IViewport viewport, ParentPosition position, IExtentSource extent)
        {
            return new RotateViewportDragTool(viewport, extent, updateSuspender, highlightingSelection, slider, undoRedo);
        }
    }
}
