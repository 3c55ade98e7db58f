using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The start-up screen: the product's title, version and copyright, shown while the modules
    /// load and the main window is built.
    /// </summary>
    internal class SplashForm : Form
    {
        public SplashForm(IProjectInfo projectInfo)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(420, 180);
            BackColor = SystemColors.Window;
            Text = projectInfo.Title;
            if (projectInfo.Icon != null)
            {
                Icon = projectInfo.Icon;
            }

            Label title = new Label
            {
                Text = projectInfo.Title,
                Font = new Font(SystemFonts.DefaultFont.FontFamily, 18f, FontStyle.Bold),
                AutoSize = false,
                Dock = DockStyle.Top,
                Height = 70,
                TextAlign = ContentAlignment.MiddleCenter
            };
            Label version = new Label
            {
                Text = projectInfo.Version,
                AutoSize = false,
                Dock = DockStyle.Top,
                Height = 30,
                TextAlign = ContentAlignment.MiddleCenter
            };
            Label copyright = new Label
            {
                Text = projectInfo.Copyright,
                AutoSize = false,
                Dock = DockStyle.Bottom,
                Height = 30,
                TextAlign = ContentAlignment.MiddleCenter
            };
            Controls.Add(copyright);
            Controls.Add(version);
            Controls.Add(title);
        }

        /// <summary>
        /// Hides the splash so that a dialog shown during loading is not covered by it.
        /// </summary>
        public void gjnj()
        {
            Hide();
        }
    }
}
