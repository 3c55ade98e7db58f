using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Mouse handling for a single crossing at (row, column). It connects, disconnects or
    /// highlights that crossing.
    /// </summary>
    internal class MatrixCellInput : ITool
    {
        // Initialize the representation of all points to their initial state
        public MatrixCellInput(IChannelMover channelMover, int row, int column, IRangeSetter rangeSetter, ElementOptions options)
        {
            this.options = options;
            this.rangeSetter = rangeSetter;
            this.channelMover = channelMover;
            this.row = row;
            this.column = column;

            // Collect all activators for this point. They define its listeners
            ToolOption superponent = new ToolOption("Connect", ActionKind.Connect);
            ToolOption superfish = new ToolOption("Highlight or Connect", ActionKind.HighlightOrConnect);
            ToolOption trash = new ToolOption("Disconnect", ActionKind.Disconnect);

            // Only these two action ids are kept. Click and release compare the frame id against
            // them, and every other action takes the default branch.
            highlightActionId = superfish.Trigger.Id;
            disconnectActionId = trash.Trigger.Id;

            // Persist their access to their spot to be displayed on
            BoundingBox2 cliparea = new BoundingBox2(new Point2D(-0.4 + column, -0.4 - row),
                new Point2D(0.4 + column, 0.4 - row));
            // The hit area is a 0.8 by 0.8 square centred on (column, -row), leaving a 0.2 gap
            // between neighbours. For row 2 and column 3 it spans x 2.6 to 3.4 and y -2.4 to -1.6.
            clipArea = new DragBehavior(cliparea, Axis.None, 0, Axis.Primary);

            // Persist the available mouse listeners for the 'FocusObject'
            actions = new List<ToolOption> { superponent, superfish, trash };

            canvas = new FrameInfo();
        }

        // The set of all activators for this point. They define its listeners
        private readonly List<ToolOption> actions;
        public ICollection<ToolOption> Actions => actions;

        // The set of this points properties
        private readonly FrameInfo canvas;
        public FrameInfo Canvas => canvas;

        // The type of this point could be none
        public ChartItem HoverStyle => null;

        // The clipping area of this point is equal to its spot
        private readonly ToolState clipArea;
        public ToolState Shape => clipArea;

        public void OnEnter(FrameInfo frame, Point2D position)
        {
        }

        public void OnLeave(FrameInfo frame, Point2D position)
        {
        }

        // This method invokes when a value has to be set to one or zero
        public void OnClick(FrameInfo frame, Point2D position)
        {
            // The disconnect action shifts the channels. Every other action clicking here swaps
            // them.
            if (frame.Id == disconnectActionId)
            {
                channelMover.ShiftChannels(row, column);
                return;
            }

            channelMover.SwapChannels(row, column);
        }

        public void OnDrag(FrameInfo frame, Point2D position)
        {
        }

        public void OnDragEnd(FrameInfo frame, Point2D position)
        {
        }

        // Invoked when the mouse is released; the highlighting of this point ends
        public void OnRelease(FrameInfo frame, Point2D position)
        {
            // Only the highlight action ends a highlight on release. SetLevel also ignores the
            // call if a different crossing is highlighted by then.
            if (frame.Id == highlightActionId)
            {
                rangeSetter.SetLevel(row, column);
            }
        }

        // Invoked when the mouse is pressed; this point is either connected or highlighted
        public void OnPress(FrameInfo frame, Point2D position)
        {
            // With the connect modifier held, a press connects at once and starts no highlight.
            if (options.IsModifierPressed(IPlotSelection.ConnectModifier))
            {
                channelMover.SwapChannels(row, column);
                return;
            }

            rangeSetter.SetRange(row, column);
        }

        public void OnRemoved(FrameInfo frame)
        {
        }

        // Fields

        // The matrix which defines the value of each point
        private readonly IChannelMover channelMover;

        // The coordinates in the matrix which belong to this point
        private readonly int row;
        private readonly int column;

        // The manager for highlighting points. Only one is highlighted simultaneously
        private readonly IRangeSetter rangeSetter;

        // The ids of the 2 important activators for highlighting
        private readonly ulong highlightActionId;
        private readonly ulong disconnectActionId;

        // A central manager for the original state of the input modifiers, like shift
        private readonly ElementOptions options;

        // Constants
        private const double CellExtent = 0.8;
    }
}
