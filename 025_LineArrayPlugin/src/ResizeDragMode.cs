/*
 * Moves a whole section by dragging its handles, and uses a private flag to require BeginDrag,
 * Drag and EndDrag in that order, throwing otherwise. BeginDrag sets the flag, anchors the offset
 * calculator and calls StepUp. Drag adds the calculator's offset to the owner location. EndDrag
 * clears the flag, calls Rebuild on the section and then StepDown. The drag behavior uses the
 * handle bounds given at construction, which HandleTracker recomputes whenever it builds a new
 * mode.
 */
using BRASATRA.Focus.Model;

using System;


namespace LineArrayPlugin
{
	/// <summary>
	/// A mouse controller that moves a section by dragging its handles.
	/// </summary>
	internal sealed class ResizeDragMode : ZoneShapeBase
	{
		private readonly ISectionItem m_system;
		private readonly IStepControl m_sourceEditController;
		private readonly PointOffsetCalculator m_sourceXyModel;
		private bool m_isDragging;

		public ResizeDragMode(
			ParentPosition visible,
			BoundingBox2 initialBounds,
			ISectionItem system,
			IExtentSource focus,
			IStepControl sourceEditController,
			ISlider xyHitTestController)
		: base(new[] { new ToolOption("Hover", ActionKind.Hover), new ToolOption("LMB Drag", ActionKind.LeftDrag) }, xyHitTestController)
		{
			this.m_sourceEditController = sourceEditController;
			// These bounds stay fixed for this instance, so a new mode must be built to reflect
			// moved handles.
			this.Behavior = new DragBehavior(initialBounds, Axis.None, 0.001, Axis.Limited);
			this.m_system = system;
			this.m_sourceXyModel = new PointOffsetCalculator(visible, focus);
		}


		///<inheritdoc />
		public override void BeginDrag(FrameInfo mode, Point2D location)
		{
			// Entering drag mode first means a second BeginDrag throws before the anchor is reset
			// or StepUp is called again.
			this.EnterDragMode();
			this.m_sourceXyModel.SetAnchor(location);
			this.m_sourceEditController.StepUp();
		}


		///<inheritdoc />
		public override void Press(FrameInfo mode, Point2D location)
		{
			Layout.Position = CursorKind.SizeAll;
		}


		///<inheritdoc />
		public override void Drag(FrameInfo mode, Point2D location)
		{
			this.CheckDragMode();
			// The offset is added with +=, so each event moves the owner from wherever it is now.
			this.m_system.Owner.Location.Value += this.m_sourceXyModel.GetOffsetFromAnchor(location);
		}


		///<inheritdoc />
		public override void EndDrag(FrameInfo mode, Point2D location)
		{
			this.LeaveDragMode();
			// Rebuild runs after the flag is cleared and before StepDown, so it falls inside the
			// StepUp/StepDown pair opened in BeginDrag.
			this.m_system.Rebuild();
			this.m_sourceEditController.StepDown();
		}


		private void EnterDragMode()
		{
			if ( this.m_isDragging )
			{
				throw new Exception("Cannot start dragging when already in drag mode.");
			}

			this.m_isDragging = true;
		}


		private void CheckDragMode()
		{
			if ( !this.m_isDragging )
			{
				throw new Exception("Cannot drag when not in drag mode.");
			}
		}


		private void LeaveDragMode()
		{
			if ( !this.m_isDragging )
			{
				throw new Exception("Cannot end drag when not in drag mode");
			}

			this.m_isDragging = false;
		}
	}
}
