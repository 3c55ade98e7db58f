/*
 * Implements ITool so that a press or tap converts the pointer position from view to model
 * coordinates and opens a session on the scoped session object, and a release ends that session.
 * Hover is its only declared trigger, and its behavior is an IdleBehavior. Wheel, Hover, the three
 * drag methods and Cancel throw InvalidOperationException. Snapshot, Behavior and Triggers are set
 * once in the constructor; Cursor is never assigned here and stays null.
 */
using System;
using System.Collections.Generic;


namespace LineArrayPlugin
{
	/// <summary>
	/// Mouse controller implementation.
	/// </summary>
	internal class NavigationMode : ITool
	{
		private readonly IExtentSource m_focus;
		private readonly IScopedSession m_mouseState;

		private FrameInfo m_mode;
		private ToolState m_transform;
		private ICollection<ToolOption> m_mouseInteraction;
		private ChartItem m_cursor;


		public NavigationMode(
			IExtentSource focus,
			IScopedSession mouseState)
		{
			// Both dependencies are checked first, so a null argument fails at construction rather
			// than on the first press.
			NotNull(focus);
			NotNull(mouseState);

			this.m_focus = focus;
			this.m_mouseState = mouseState;

			this.Snapshot = new FrameInfo();
			this.Behavior = new IdleBehavior();
			this.Triggers = new List<ToolOption> { new ToolOption("Hover", ActionKind.Hover) };
		}


		///<inheritdoc />
		public FrameInfo Snapshot
		{
			get => this.m_mode;
			private set => this.m_mode = value;
		}


		///<inheritdoc />
		public ToolState Behavior
		{
			get => this.m_transform;
			private set => this.m_transform = value;
		}


		///<inheritdoc />
		public ICollection<ToolOption> Triggers
		{
			get => this.m_mouseInteraction;
			private set => this.m_mouseInteraction = value;
		}


		public ChartItem Cursor
		{
			get => this.m_cursor;
			private set => this.m_cursor = value;
		}


		///<inheritdoc />
		public void Wheel(FrameInfo mode, Point2D location)
		{
			throw new InvalidOperationException("This edit mode is not defined.");
		}


		///<inheritdoc />
		public void Hover(FrameInfo mode, Point2D location)
		{
			throw new InvalidOperationException("This edit mode is not defined.");
		}


		///<inheritdoc />
		public void Press(FrameInfo mode, Point2D location)
		{
			// The extent turns the view point into a model position before Begin receives it.
			IPosition locationAim = this.m_focus.Extent.Convert(location);
			this.m_mouseState.Begin(locationAim);
		}


		///<inheritdoc />
		public void Tap(FrameInfo mode, Point2D location)
		{
			// Tap mirrors Press: both open a session that Release closes with End.
			IPosition locationAim = this.m_focus.Extent.Convert(location);
			this.m_mouseState.Begin(locationAim);
		}


		///<inheritdoc />
		public void Release(FrameInfo mode, Point2D location)
		{
			// End takes no position, so the release point is not used.
			this.m_mouseState.End();
		}


		///<inheritdoc />
		public void BeginDrag(FrameInfo mode, Point2D location)
		{
			throw new InvalidOperationException("This edit mode is not defined.");
		}


		///<inheritdoc />
		public void Drag(FrameInfo mode, Point2D location)
		{
			throw new InvalidOperationException("This edit mode is not defined.");
		}


		///<inheritdoc />
		public void EndDrag(FrameInfo mode, Point2D location)
		{
			throw new InvalidOperationException("This edit mode is not defined.");
		}


		///<inheritdoc />
		public void Cancel(FrameInfo mode)
		{
			throw new InvalidOperationException("This edit mode is not defined.");
		}


		/// <summary>
		/// Any null reference argument throws ArgumentNullException; the reported parameter name is
		/// always "obj", not the caller's argument name.
		/// </summary>
		private void NotNull<T>(T obj)
		where T:class
		{
			if ( obj == null )
			{
				throw new ArgumentNullException("obj");
			}
		}
	}
}
