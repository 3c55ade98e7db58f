namespace LineArrayPlugin
{
	using System;

	/// <summary>
	/// Implementation of selecting a line and moving it.
	/// </summary>
	internal class SnapDragTool :
		ZoneShapeBase, IDragTool, ITool, IDisposable
	{
		#region Fields

		/// <summary>
		/// An end point within this distance of its transformed position counts as already on the
		/// grid.
		/// </summary>
		private const double SnapTolerance = 0.00001;

		private readonly IEditableItem item;

		private readonly IObjectCollection changes;

		private readonly IStepControl stepControl;

		private readonly IPointTransform transform;

		private readonly SnapState snapState = new SnapState(Point2D.Zero(), Point2D.Zero(), Axis.None, 0.0012, Axis.X);

		private Point2D dragOffset;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapDragTool"/> class.
		/// </summary>
		/// <param name="displayEntity">Display entity.</param>
		/// <param name="change">Manager changes.</param>
		/// <param name="changeStateManager">Change state manager.</param>
		/// <param name="converter">Converter.</param>
		/// <param name="successorFactory">Successor factory.</param>
		public SnapDragTool(
			IEditableItem displayEntity,
			IObjectCollection change,
			IStepControl changeStateManager,
			IPointTransform converter,
			ISlider successorFactory)
			: base(new ToolOption[]
				{
					new ToolOption("Hover", ActionKind.Hover),
					new ToolOption("LMB Drag", ActionKind.LeftDrag)
				}, 
				successorFactory)
		{
			this.item = displayEntity;
			// Detached only in Dispose.
			this.item.StateChanged += this.OnStateChanged;
			this.changes = change;
			this.stepControl = changeStateManager;
			this.transform = converter;
			this.UpdateSnapState();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the vertices of a shape that is displayed in case
		/// this item is selected.
		/// </summary>
		public override IShape2 Options => this.snapState;

		#endregion

		#region Methods

        public override void BeginDrag(FrameInfo playList, Point2D mouseLocation)
        {
            this.stepControl.StepUp();
            // The offset is measured from Border, which is the point MoveTo writes back.
            this.dragOffset = this.item.Border - mouseLocation;
            this.changes.Add(this.item.Payload);
        }

        public override void Release(FrameInfo cue, Point2D mouseLocation)
        {
            this.changes.Add(this.item.Payload);
            this.Layout.Position = CursorKind.Hand;
        }

        public override void Move(FrameInfo nextPlayListItem, Point2D mouseLocation)
        {
            this.MoveTo(mouseLocation);
        }

        public override void Drop(FrameInfo sourceScreenItem, Point2D mouseLocation)
        {
            this.MoveTo(mouseLocation);
            this.stepControl.StepDown();
            this.item.Update();
            this.changes.Remove(this.item.Payload);
        }

        public override void Cancel(FrameInfo nextScreenItem, Point2D mouseLocation)
        {
            this.stepControl.StepDown();
            this.changes.Remove(this.item.Payload);
        }

		/// <summary>
		/// Dispose method.
		/// </summary>
		public void Dispose() => 
			this.item.StateChanged -= this.OnStateChanged;

		private void OnStateChanged(PlaybackState type)
		{
			// Both Stopped and Starting resync the line shape with the item's end points.
			if (type == PlaybackState.Stopped || type == PlaybackState.Starting)
			{
				this.UpdateSnapState();
			}
		}

		private void UpdateSnapState()
		{
            // The displayed line runs from Background to Foreground.
            this.snapState.Start = this.item.Background;
            this.snapState.End = this.item.Foreground;
		}

		private void MoveTo(Point2D mouseLocation)
		{
            Point2D newCenter = this.ApplyDragOffset(mouseLocation);
            // Snapping moves the whole center, so the line keeps its length and direction.
            Point2D newLocation = this.SnapToGrid(newCenter);
			this.item.Border = newLocation;
		}

		/// <summary>
		/// Apply the offset between the dragged point and the
		/// initial click to the mouse location.
		/// </summary>
		/// <param name="mouseLocation">Mouse location.</param>
		/// <returns>Corrected mouse location.</returns>
		private Point2D ApplyDragOffset(Point2D mouseLocation)
		{
			return mouseLocation + this.dragOffset;
		}

		/// <summary>
		/// Stick one end of the line around the given center to the grid,
		/// preferring the end that lies closer to its grid position. If both
		/// ends already lie within the snap tolerance of the grid, the given
		/// center is kept.
		/// </summary>
		/// <param name="newLocation">Original new center.</param>
        /// <returns>Corrected new center.</returns>
        private Point2D SnapToGrid(Point2D newLocation)
        {
            // Half of the Background-to-Foreground vector. With Background (0,0) and Foreground
            // (4,2) the offset is (2,1), so a center at (5,5) gives ends (3,4) and (7,6).
            Point2D offset = (this.item.Foreground - this.item.Background) * 0.5;
            Point2D p1Raw = newLocation - offset;
            Point2D p2Raw = newLocation + offset;
            Point2D p1Grid = this.transform.Transform(p1Raw);
            Point2D p2Grid = this.transform.Transform(p2Raw);
            double dist1 = (p1Grid - p1Raw).Length;
            double dist2 = (p2Grid - p2Raw).Length;

            // If both ends are already on the grid, the center is kept.
            if (dist1 <= SnapTolerance && dist2 <= SnapTolerance)
            {
                return newLocation;
            }
            else if (dist1 > SnapTolerance && dist2 <= SnapTolerance)
            {
                // Only the first end is off the grid; snapping it and shifting the center by the
                // same amount leaves the second end displaced by that shift.
                return p1Grid + offset;
            }
            else if (dist1 <= SnapTolerance && dist2 > SnapTolerance)
            {
                // Only the second end is off the grid, so that end is snapped instead.
                return p2Grid - offset;
            }
            else if (dist1 < dist2)
            {
                // Both ends are off the grid, so the one closer to its grid point is snapped.
                return p1Grid + offset;
            }
            else
            {
                // Equal distances also end here, so a tie snaps the second end.
                return p2Grid - offset;
            }
        }

		#endregion
	}
}
