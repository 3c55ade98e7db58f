/*
 * Lets the user drag an item's Background point. BeginDrag records the offset between that point
 * and the mouse, calls StepUp and adds the item's Payload to both change collections. Move and
 * Drop set Background to the mouse position plus that offset, passed through the point transform.
 * Drop and Cancel call StepDown and remove the Payload from both collections, and Drop also calls
 * item.Update. The shape returned by Options sits at Background; it is set in the constructor and
 * again whenever the item reports Stopped.
 */
namespace LineArrayPlugin
{
	using System;

	/// <summary>
	/// Drag tool that moves the background point of an editable item.
	/// </summary>
	internal class AnchorDragTool :
		ZoneShapeBase, IDragTool, ITool, IDisposable
	{
		#region Fields

		private readonly IEditableItem item;

		private readonly IObjectCollection changes;

		private readonly IStepControl stepControl;

		private readonly IPointTransform transform;

		private readonly HoverState hoverState;

		/// <summary>
		/// Set in BeginDrag and read by MoveTo, so the point keeps its distance from the cursor
		/// instead of jumping to it. Example: Background (5,5) grabbed at (4,3) gives (1,2); the
		/// mouse at (10,10) then yields (11,12) before the transform.
		/// </summary>
		private Point2D dragOffset;

		private IObjectCollection centerChanges;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AnchorDragTool"/> class.
		/// </summary>
		/// <param name="displayEntity">Display entity.</param>
		/// <param name="change">Manager changes.</param>
		/// <param name="changeStateManager">Change state manager.</param>
		/// <param name="converter">Converter.</param>
		/// <param name="successorFactory">Successor factory.</param>
		/// <param name="changeCenterManager">Center changes.</param>
		public AnchorDragTool(
			IEditableItem displayEntity,
			IObjectCollection change,
			IStepControl changeStateManager,
			IPointTransform converter,
			ISlider successorFactory,
			IObjectCollection changeCenterManager)
			: base(new ToolOption[]
				{
					new ToolOption("Hover", ActionKind.Hover),
					new ToolOption("LMB Drag", ActionKind.LeftDrag)
				}, 
				successorFactory)
		{
			// Of the constructor arguments, only changeCenterManager is checked here.
			Guard.NotNull(changeCenterManager);
			this.item = displayEntity;
			this.changes = change;
			this.stepControl = changeStateManager;
			this.transform = converter;
			this.centerChanges = changeCenterManager;
			// Dispose removes this handler; until then the item holds a reference to this tool.
			this.item.StateChanged += this.OnStateChanged;
			this.hoverState = new HoverState(default(Point2D), 0d, Axis.None, 0.0012, Axis.X);
			// Places the hover shape at the current Background at once, before any state change
			// arrives.
			this.UpdateHoverState();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the vertices of a shape that is displayed in case
		/// this item is selected.
		/// </summary>
		public override IShape2 Options => this.hoverState;

		#endregion

		#region Methods

		public override void BeginDrag(FrameInfo playList, Point2D mouseLocation)
		{
			this.stepControl.StepUp();
			this.dragOffset = this.item.Background - mouseLocation;
			this.changes.Add(this.item.Payload);
			// The Payload goes into both collections here, and Drop and Cancel take it out of
			// both.
			this.centerChanges.Add(this.item.Payload);
			this.Layout.Position = CursorKind.SizeAll;
		}

        public override void Release(FrameInfo cue, Point2D mouseLocation)
        {
            this.changes.Add(this.item.Payload);
            this.Layout.Position = CursorKind.SizeAll;
        }

		public override void Move(FrameInfo nextPlayListItem, Point2D mouseLocation)
		{
			this.MoveTo(mouseLocation);
		}

		public override void Drop(FrameInfo sourceScreenItem, Point2D mouseLocation)
		{
			this.MoveTo(mouseLocation);

            // StepDown pairs with the StepUp in BeginDrag.
            this.stepControl.StepDown();
            this.item.Update();
            this.changes.Remove(this.item.Payload);
            this.centerChanges.Remove(this.item.Payload);
        }

		public override void Cancel(FrameInfo nextScreenItem, Point2D mouseLocation)
		{
			this.stepControl.StepDown();
			this.changes.Remove(this.item.Payload);
			this.centerChanges.Remove(this.item.Payload);
		}

		/// <summary>
		/// Dispose method.
		/// </summary>
		public void Dispose()
		{
			this.item.StateChanged -= this.OnStateChanged;
		}

		private void UpdateHoverState()
		{
			this.hoverState.Location = this.item.Background;
		}

		private void OnStateChanged(PlaybackState type)
		{
			// Only Stopped refreshes the hover shape; MoveTo changes Background without moving it.
			if (type == PlaybackState.Stopped)
			{
				this.UpdateHoverState();
			}
		}

		private void MoveTo(Point2D mouseLocation)
		{
			Point2D beamLength = mouseLocation + this.dragOffset;
			// The transform is applied after adding the offset, so the stored Background is
			// whatever the transform returns for the offset mouse position.
			this.item.Background = this.transform.Transform(beamLength);
		}

		#endregion
	}
}
