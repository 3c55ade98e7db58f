/*
 * Lets the user drag an item's Foreground point. BeginDrag stores the offset from Foreground to
 * the mouse, calls StepUp and adds the item's Payload to both change collections. Move and Drop
 * set Foreground to the mouse position plus the offset, run through the point transform. Drop and
 * Cancel call StepDown and take the Payload out of both collections, and only Drop calls
 * item.Update. The hover shape exposed by Options follows Foreground; it is set at construction
 * and on each Starting state.
 */
namespace LineArrayPlugin
{
	using System;

	/// <summary>
	/// Drag tool that moves the foreground point of an editable item.
    /// </summary>
    internal class HoverDragTool :
        ZoneShapeBase, IDragTool, ITool, IDisposable
    {
        #region Fields

        private readonly IEditableItem item;

        private readonly IObjectCollection changes;

        private readonly IStepControl stepControl;

        private readonly IPointTransform transform;

        /// <summary>
        /// Second change collection; it receives the same Payload as changes during a drag.
        /// </summary>
        private readonly IObjectCollection centerChanges;

        private readonly HoverState hoverState;

        /// <summary>
        /// Foreground minus the mouse position at BeginDrag. Example: Foreground (2,8) grabbed at
        /// (2,6) gives (0,2), so a mouse at (7,6) targets (7,8) before the transform.
        /// </summary>
        private Point2D dragOffset;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HoverDragTool"/> class.
        /// </summary>
        /// <param name="displayEntity">Display entity.</param>
        /// <param name="change">Manager changes.</param>
        /// <param name="changeStateManager">Change state manager.</param>
        /// <param name="converter">Converter.</param>
        /// <param name="successorFactory">Successor factory.</param>
        /// <param name="changeCenterManager">Center changes.</param>
        public HoverDragTool(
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
            // Only changeCenterManager is checked; the other arguments are stored as given.
            Guard.NotNull(changeCenterManager);
            this.item = displayEntity;
            this.changes = change;
            this.stepControl = changeStateManager;
            this.transform = converter;
            this.centerChanges = changeCenterManager;
            // Subscribed for the tool's lifetime and removed in Dispose.
            this.item.StateChanged += this.OnStateChanged;
            this.hoverState = new HoverState(default(Point2D), 0d, Axis.None, 0.0012, Axis.X);
            
            // Syncs the hover shape with the current Foreground before any state event.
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
            // Every BeginDrag is matched by one StepDown, in either Drop or Cancel.
            this.stepControl.StepUp();
            this.dragOffset = this.item.Foreground - mouseLocation;
            this.changes.Add(this.item.Payload);
            this.centerChanges.Add(this.item.Payload);
        }

        /// <summary>
        /// Adds the Payload to changes and sets Layout.Position to SizeAll; BeginDrag in this class
        /// does not touch Layout.Position.
        /// </summary>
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
            // The final MoveTo comes first, so StepDown and Update see the dropped Foreground.
            this.stepControl.StepDown();
            this.item.Update();
            this.changes.Remove(this.item.Payload);
            this.centerChanges.Remove(this.item.Payload);
        }

        public override void Cancel(FrameInfo nextScreenItem, Point2D mouseLocation)
        {
            // Cancel does not restore Foreground; whatever Move last set stays on the item.
            this.stepControl.StepDown();
            this.changes.Remove(this.item.Payload);
            this.centerChanges.Remove(this.item.Payload);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose() => this.item.StateChanged -= this.OnStateChanged;

        private void MoveTo(Point2D mouseLocation)
        {
            Point2D raster = mouseLocation + this.dragOffset;
            // The stored value is the transform's output, not the raw mouse position.
            this.item.Foreground = this.transform.Transform(raster);
        }

        private void OnStateChanged(PlaybackState type)
        {
            // Only Starting refreshes the hover shape; the AnchorDragTool refreshes on Stopped
            // instead.
            if (type == PlaybackState.Starting)
            {
                this.UpdateHoverState();
            }
        }

        private void UpdateHoverState() =>
            this.hoverState.Location = this.item.Foreground;
        #endregion
    }
}
