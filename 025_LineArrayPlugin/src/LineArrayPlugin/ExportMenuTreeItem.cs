using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The view's picture menu: a right click opens a menu at the pointer that copies the view's
    /// picture to the clipboard or exports it to a file (IToggle, the image exporter).
    /// </summary>
    internal class ExportMenuTreeItem : EditHandleBase
    {
        private static readonly ToolOption RightClickOption = new ToolOption("RMB Click", ActionKind.RightClick);
        private readonly IToggle toggle;

        public ExportMenuTreeItem(IToggle toggle)
            : base(RightClickOption)
        {
            this.toggle = toggle;
        }

        public override void OnClick(FrameInfo frame, Point2D position)
        {
            if (frame != RightClickOption.Trigger)
            {
                return;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(BRASATRA.Focus.Strings.CopyPictureToClipboard, null, (sender, e) => toggle.CopyToClipboard());
            menu.Items.Add(BRASATRA.Focus.Strings.ExportPicture, null, (sender, e) => toggle.SaveToFile());
            menu.Closed += (sender, e) => menu.BeginInvoke(new MethodInvoker(menu.Dispose));
            menu.Show(Cursor.Position);
        }
    }
}
