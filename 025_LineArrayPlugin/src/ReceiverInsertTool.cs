/*
 * Previews and places a receiver. Each pointer move maps the stored 2D pointer through the
 * projection plane's extent into a position and snaps it when snapping is on. It then moves the
 * receiver's owner placement there, so the receiver follows the cursor. A left click instead hands
 * the unsnapped position, the plane direction and any hit item to the placement writer. Every
 * click raises Updated. Any option change reruns the preview, so turning snapping on or off shows
 * at once without moving the pointer.
 */
using BRASATRA.Drawing.TwoD;
using S4.Geometry;
using S4.Geometry.TwoD;
using S4.GUI.Interfaces.GuiElementActions;
using S4.ObjectModel;
using S4.Utils.TwoD;
using System;

namespace LineArrayPlugin
{
    internal sealed class ReceiverInsertTool : ZoneShapeBase, IRefreshablePort, ITool
    {
        /// <summary>
        /// OnClick compares the click frame against this option's Trigger to decide whether to
        /// insert. All three options are static, so they exist before the base constructor call
        /// reads them.
        /// </summary>
        private static readonly ToolOption LeftClickOption =
            new ToolOption("LMB Click", ActionKind.LeftClick);
        private readonly IPlacedItem receiver;
        private readonly IExtentSource projectionPlane;
        private readonly IPlacementWriter insertReceiverOperation;
        private readonly IItemCollection2<IItemContainer> items;
        private readonly ElementOptions options;
        private readonly IHitTester hitTester;
        private Point2D pointer;

        public ReceiverInsertTool(IPlacedItem receiver, IExtentSource projectionPlane, IPlacementWriter insertReceiverOperation,
                               IItemCollection2<IItemContainer> items, ElementOptions options, IHitTester hitTester,
                               ISlider slider) : base(
            new[] {
                            LeftClickOption, RightClickOption, HoverOption
            },
                             slider)
        {
            // Validation runs before any field is assigned, so a null receiver, plane or writer
            // throws ArgumentNullException. Items, options and hitTester are not checked, and a
            // null options fails at the event subscriptions below.
            ValidateArguments(receiver, projectionPlane, insertReceiverOperation);
            this.DragBehaviour = new IdleBehavior();
            this.receiver = receiver;
            this.projectionPlane = projectionPlane;
            this.insertReceiverOperation = insertReceiverOperation;
            this.items = items;
            this.options = options;
            this.hitTester = hitTester;

            // Both the set and cleared events go to one handler, so any option change triggers a
            // fresh preview.
            this.options.OptionSet += this.OnOptionChanged;
            this.options.OptionCleared += this.OnOptionChanged;
        }
        public event Action Updated;
        public override void OnHoverEnter(FrameInfo frame, Point2D position)
        {
            this.Layout.Position = CursorKind.Hand;
        }

        public override void OnPointerMove(FrameInfo frame, Point2D position)
        {
            this.pointer = position;
            this.UpdatePreview();
        }
        public override void OnClick(FrameInfo frame, Point2D position)
        {
            this.pointer = position;
            // Only a left-click frame inserts. Other clicks still store the pointer and raise
            // Updated.
            if (frame == LeftClickOption.Trigger)
            {
                this.InsertReceiver();
            }
            this.RaiseUpdated();
        }
        private void OnOptionChanged(IPlotSelection option)
        {
            this.UpdatePreview();
        }

        private void UpdatePreview()
        {
            IPosition position = this.PointerPosition();
            position = this.Snap(position);
            this.MoveReceiver(position);
        }

        private void MoveReceiver(IPosition position)
        {
            this.receiver.Owner.Placement.Position = position;
        }

        /// <summary>
        /// The position comes back unchanged when snapping is off or nothing is hit. Otherwise qbyt
        /// is applied to it with the hit's Distance plus the hit item's Opacity.
        /// </summary>
        private IPosition Snap(IPosition position)
        {
            if (!this.IsSnappingEnabled())
            {
                return position;
            }
            HitPoint hit;
            if (this.TryHit(position, out hit))
            {
                return position.qbyt(hit.Distance + hit.Item.Opacity);
            }
            return position;
        }

        private bool IsSnappingEnabled() => !this.options.IsSet(IPlotSelection.NoSnapping);

        private IPosition PointerPosition() => this.projectionPlane.Extent.Map(this.pointer);

        private static void ValidateArguments(IPlacedItem receiver, IExtentSource projectionPlane,
                       IPlacementWriter insertReceiverOperation)
        {
            if (receiver == null)
            {
                throw new ArgumentNullException("receiver");
            }
            if (projectionPlane == null)
            {
                throw new ArgumentNullException("projectionPlane");
            }
            if (insertReceiverOperation == null)
            {
                throw new ArgumentNullException(
                    "insertReceiverOperation");
            }
        }

        /// <summary>
        /// The writer gets the raw pointer position, not the snapped one. The hit item, or null
        /// when snapping is off or nothing is hit, goes along as the target.
        /// </summary>
        private void InsertReceiver()
        {
            IPosition position = this.PointerPosition();
            IEditableItem target = null;
            HitPoint hit;
            if (this.IsSnappingEnabled() && this.TryHit(position, out hit))
            {
                target = hit.Item;
            }
            this.insertReceiverOperation.AddLabel(position, this.Direction(), target);
        }

        /// <summary>
        /// The vector runs from the mapped (1,0) back to the mapped origin, so it points along the
        /// plane's negative x axis, and only X and Y are kept. For example, an identity mapping
        /// gives (0,0,0) minus (1,0,0), which is (-1,0).
        /// </summary>
        private Point2D Direction()
        {
            IPosition direction = this.projectionPlane.Extent.Map(Point2D.Zero()) -
                this.projectionPlane.Extent.Map(new Point2D(1d, 0d));
            return new Point2D(direction.X, direction.Y);
        }

        /// <summary>
        /// X and Y become the 2D point for the hit test, and Z is passed separately.
        /// </summary>
        private bool TryHit(IPosition position, out HitPoint hit)
        {
            return this.hitTester.TryFindHit(this.items,
                    new Point2D(position.X, position.Y), position.Z, out hit);
        }

        private void RaiseUpdated()
        {
            // The delegate is copied to a local first, so the null check and the call see the same
            // subscriber list even if a handler detaches in between.
            Action handler = this.Updated;
            if (handler != null)
            {
                handler.Invoke();
            }
        }
        private static readonly ToolOption RightClickOption =
            new ToolOption("RMB Click", ActionKind.RightClick);
        private static readonly ToolOption HoverOption =
            new ToolOption("Hover", ActionKind.Hover);
    }
}
