using System;


namespace LineArrayPlugin
{
	/// <summary>
	/// A zoom controller that reacts to mouse wheel events.
	/// </summary>
	internal class WheelZoomTool : ModelNode2, IItemMirror
	{
		/// <summary>
		/// Wraps a MouseWheelZoomMode around the given zoom controller.
		/// </summary>
		public WheelZoomTool(IChannelIndices undoController, IEditCommands zoomController)
		: base(undoController.Index04, new MouseWheelZoomMode(zoomController))
		{
		}
	}


	/// <summary>
	/// A zoom controller decorator that zooms on mouse wheel events.
	/// </summary>
	internal sealed class MouseWheelZoomMode : EditHandleBase
	{
		private static readonly ToolOption mouseWheelDown = new ToolOption("Mouse Wheel Down", ActionKind.WheelDown);
		private static readonly ToolOption mouseWheelUp = new ToolOption("Mouse Wheel Up", ActionKind.WheelUp);

		private readonly IEditCommands zoomController;


		public MouseWheelZoomMode(IEditCommands zoomController)
			: base(new[] { mouseWheelDown, mouseWheelUp })
		{
			this.zoomController = zoomController;

			this.Behavior = new IdleBehavior();
		}


		public override void Wheel(FrameInfo mode, Point2D location)
		{
			// Wheel up calls Insert and wheel down calls Replace, both at the pointer location.
			// Any other mode does nothing.
			if ( mode == mouseWheelUp.Trigger )
			{
				this.zoomController.Insert(location);
			}

			if ( mode == mouseWheelDown.Trigger )
			{
				this.zoomController.Replace(location);
			}
		}
	}
}
