/*
 * Moves a placed item by left-dragging it and, while it moves, assigns or clears a snap target
 * found by a hit test. Press adds the item's payload to an object collection, and Release removes
 * it again. BeginDrag anchors the offset calculator and calls StepUp. Each Drag writes a new owner
 * location and runs the snapping check. EndDrag calls Update on the item and then StepDown, so
 * StepUp and StepDown pair across one drag.
 */
using BRASATRA.Focus.Model;

using System.Collections.Generic;


namespace LineArrayPlugin
{
	/// <summary>
	/// A mouse controller that allows to move a placed item by dragging.
	/// </summary>
	internal sealed class ObjectDragMode : ZoneShapeBase
	{
		private readonly IPlacedItem                   m_modifiedSystem;
		private readonly IStepControl                  m_sourceEditController;
		private readonly ElementOptions                m_simulationOptions;
		private readonly IDataReader                   m_insertSourceSuggestionController;
		private readonly IItemCollection2<IItemContainer> m_visualScalings;
		private readonly IHitTester                    m_waveguideCollisionCalculator;
		private readonly IObjectCollection             m_locationEventQueueController;
		private readonly PointOffsetCalculator         m_sourceXyModel;


		public ObjectDragMode(
			ParentPosition                    visible,
			IPlacedItem                       modifiedSystem,
			IExtentSource                     focus,
			IStepControl                      sourceEditController,
			ElementOptions                    simulationOptions,
			IDataReader                       insertSourceSuggestionController,
			IHitTester                        waveguideCollisionCalculator,
			IItemCollection2<IItemContainer>  visualScalings,
			IObjectCollection                 locationEventQueueController,
			ISlider                           xyHitTestController)
		: base(new[] { new ToolOption("LMB Drag", ActionKind.LeftDrag), new ToolOption("Hover", ActionKind.Hover) }, xyHitTestController)
		{
			// The box spans x from -0.0015875 to 0.0015875 and y from 0 to 0.00635, so it is
			// centred on zero in x, starts at zero in y and is four times as tall as it is wide.
			var bounds = new BoundingBox2(new Point2D(-6.35 / 4000.0, 0.0), new Point2D(6.35 / 4000.0, 6.35 / 1000.0));
			// Both axes use Axis.Limited here, whereas ResizeDragMode uses Axis.None for the first
			// one.
			this.Behavior = new DragBehavior(bounds, Axis.Limited, 0.0003, Axis.Limited);

			this.m_sourceEditController = sourceEditController;
			this.m_simulationOptions = simulationOptions;
			this.m_modifiedSystem = modifiedSystem;
			this.m_insertSourceSuggestionController = insertSourceSuggestionController;
			this.m_visualScalings = visualScalings;
			this.m_waveguideCollisionCalculator = waveguideCollisionCalculator;
			this.m_locationEventQueueController = locationEventQueueController;

			this.m_sourceXyModel = new PointOffsetCalculator(visible, focus);
		}

		///<inheritdoc />
		public override void BeginDrag(FrameInfo mode, Point2D location)
		{
			// Sets the reference point that each later Drag measures its offset from.
			this.m_sourceXyModel.SetAnchor(location);

			this.m_sourceEditController.StepUp();
			Layout.Position                 = CursorKind.SizeAll;
		}


		///<inheritdoc />
		public override void Press(FrameInfo mode, Point2D location)
		{
			this.m_locationEventQueueController.Add(this.m_modifiedSystem.Payload);

			Layout.Position = CursorKind.Hand;
		}


		///<inheritdoc />
		public override void Drag(FrameInfo mode, Point2D location)
		{
			// The new location is the current owner location plus the offset the calculator
			// reports for this pointer position. That same value is written back and then used for
			// snapping.
			IPosition targetAim      = this.m_modifiedSystem.Owner.Location.Value + this.m_sourceXyModel.GetOffsetFromAnchor(location);

			this.m_modifiedSystem.Owner.Location.Value = targetAim;

			this.SnapAndUpdateLocation(targetAim);
		}


		///<inheritdoc />
		public override void EndDrag(FrameInfo mode, Point2D location)
		{
			// Update runs before StepDown, so the item's final position is handled between the
			// StepUp of BeginDrag and this StepDown.
			this.m_modifiedSystem.Update();

			this.m_sourceEditController.StepDown();
		}


		///<inheritdoc />
		public override void Release(FrameInfo mode, Point2D location)
		{
			// Undoes the Add made in Press, whether or not a drag happened in between.
			this.m_locationEventQueueController.Remove(this.m_modifiedSystem.Payload);
		}


		private void SnapAndUpdateLocation(IPosition sourceLocation)
		{
			// Assigns only when the hit tester finds a hit among the containers at the item's x
			// and y, with z passed separately, and DisableSnapping is not set. Every other case
			// clears any earlier assignment; for example, a hit while snapping is disabled still
			// clears it.
			if ( this.m_waveguideCollisionCalculator.TryFindHit(this.m_visualScalings, new Point2D(sourceLocation.X, sourceLocation.Y), sourceLocation.Z, out HitPoint preferredLocation)
				 && !this.m_simulationOptions.IsSet(IPlotSelection.DisableSnapping) )
			{
				this.m_insertSourceSuggestionController.AssignItem(this.m_modifiedSystem, preferredLocation.Item);
			}
			else
			{
				this.m_insertSourceSuggestionController.ClearAssignment(this.m_modifiedSystem);
			}
		}
	}
}
