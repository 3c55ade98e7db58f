/*
 * Lets the left mouse button zoom the view. ZoomDragTool wraps a ZoomDragMode in a ModelNode2
 * built from the undo controller's Index05, and the mode turns a drag into calls on the zoom
 * controller. BeginDrag records the start point and calls Clear, each Drag passes the offset from
 * that point to Remove, and EndDrag resets the drag flag. The isDragging flag requires BeginDrag,
 * Drag and EndDrag to come in that order and throws otherwise. The cursor becomes Zoom on press
 * and ZoomDrag once a drag begins.
 */
using System;


namespace LineArrayPlugin
{
	/// <summary>
	/// A zoom controller that zooms by dragging with the left mouse button.
	/// </summary>
	internal class ZoomDragTool : ModelNode2
	{
		public ZoomDragTool(IChannelIndices undoController, IEditCommands zoomController, ISlider xyHitTestController)
		: base(undoController.Index05, new ZoomDragMode(zoomController, xyHitTestController))
		{
		}
	}


	/// <summary>
	/// A mouse controller that zooms by the distance dragged since the drag started.
	/// </summary>
	internal sealed class ZoomDragMode : ZoneShapeBase
	{
		/// <summary>
		/// Marked exclusive. BeginDrag and Drag compare the incoming mode against its Trigger, so
		/// only a left drag starts or feeds the zoom.
		/// </summary>
		private static readonly ToolOption dragOption = new ToolOption("LMB Drag", ActionKind.LeftDrag) { IsExclusive = true };
		private static readonly ToolOption hoverOption = new ToolOption("Hover", ActionKind.Hover);

		private readonly IEditCommands zoomController;
		private bool isDragging;
		/// <summary>
		/// Point where the current drag began. Every Drag measures from here, not from the previous
		/// event, so Remove always receives the total distance since BeginDrag.
		/// </summary>
		private Point2D dragStart;


		public ZoomDragMode(IEditCommands zoomControlling, ISlider xyHitTestController)
			: base(new[] { dragOption, hoverOption }, xyHitTestController)
		{
			if ( zoomControlling == null )
			{
				throw new ArgumentNullException("zoomControlling");
			}

			this.zoomController = zoomControlling;

			this.Behavior = new IdleBehavior();
		}


		public override void Press(FrameInfo mode, Point2D location)
		{
			Layout.Position = CursorKind.Zoom;
		}


		public override void BeginDrag(FrameInfo mode, Point2D location)
		{
			base.BeginDrag(mode, location);

			if ( this.isDragging )
			{
				throw new Exception("BeginDrag must not be called twice without a call to EndDrag in between.");
			}

			// A drag by any other trigger returns before the flag is set, so no start point is
			// recorded and Clear is not called.
			if ( mode != dragOption.Trigger )
			{
				return;
			}

			this.isDragging = true;
			this.dragStart = location;
			this.zoomController.Clear();
			Layout.Position = CursorKind.ZoomDrag;
		}


		public override void Drag(FrameInfo mode, Point2D location)
		{
			if ( !this.isDragging )
			{
				throw new Exception("Drag must not be called without calling BeginDrag before.");
			}

			if ( mode == dragOption.Trigger )
			{
				// For example, a drag that started at (10, 20) and is now at (40, 5) passes (30,
				// -15).
				this.zoomController.Remove(location - this.dragStart);
			}
		}


		public override void EndDrag(FrameInfo mode, Point2D location)
		{
			base.EndDrag(mode, location);

			if ( !this.isDragging )
			{
				throw new Exception("EndDrag must not be called without calling BeginDrag before.");
			}

			this.isDragging = false;
		}
	}
}
