using S4.Ascommon.Utils.Cs.Internal;

namespace LineArrayPlugin
{
    /// <summary>
    /// The status-bar readout of a view (its StatusBarInfoEditingComponent): while the pointer is
    /// over the view, the status bar shows the position under it.
    /// </summary>
    internal class RootTreeItem : ModelNode2, IItemMirror
    {
        public RootTreeItem(IChannelIndices indices, IDrawingListener statusBar, IExtentSource extentSource)
            : base(indices.Index04, new StatusBarInfoMode(statusBar, extentSource))
        {
        }
    }

    /// <summary>
    /// Shows the world position (in display units) under the pointer in the status bar and clears
    /// it when the pointer leaves; it never drags.
    /// </summary>
    internal sealed class StatusBarInfoMode : EditHandleBase
    {
        private static readonly ToolOption hover = new ToolOption("Status Bar Info", ActionKind.Hover);

        private readonly IDrawingListener statusBar;
        private readonly IExtentSource extentSource;

        public StatusBarInfoMode(IDrawingListener statusBar, IExtentSource extentSource)
            : base(hover)
        {
            this.statusBar = statusBar;
            this.extentSource = extentSource;
            Behavior = new IdleBehavior();
        }

        public override void OnEnter(FrameInfo frame, Point2D point)
        {
            ShowPositionAt(point);
        }

        public override void OnMove(FrameInfo frame, Point2D point)
        {
            ShowPositionAt(point);
        }

        public override void OnLeave(FrameInfo frame, Point2D point)
        {
            statusBar.ClearText();
        }

        private void ShowPositionAt(Point2D point)
        {
            IPosition position = extentSource.Extent.ToWorld(point);
            statusBar.ShowPoint2D(new Point2D(ConversionMath.ToDisplayX(position.X), ConversionMath.ToDisplayY(position.Y)));
        }
    }
}
