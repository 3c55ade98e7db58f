using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The busy window shown while a long step runs on the window's thread (undo and redo of the
    /// project, restoring a window layout): a small borderless window with a running bar over the
    /// middle of its owner, drawn at once since the thread is busy until Hide. Registered as
    /// IWindowHost alone (a scan would register a form under every interface it has).
    /// </summary>
    internal class BusyWindow : Form, IWindowHost
    {
        public BusyWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(240, 28);
            Padding = new Padding(6);
            Controls.Add(new ProgressBar { Dock = DockStyle.Fill, Style = ProgressBarStyle.Marquee });
        }

        void IWindowHost.Show(IWin32Window owner)
        {
            Control ownerControl = owner as Control;
            if (ownerControl != null)
            {
                Rectangle bounds = ownerControl.RectangleToScreen(ownerControl.ClientRectangle);
                Location = new Point(bounds.Left + (bounds.Width - Width) / 2, bounds.Top + (bounds.Height - Height) / 2);
            }
            if (!Visible)
            {
                Show(owner);
            }
            Refresh();
        }

        void IWindowHost.Hide()
        {
            Hide();
        }
    }
}
