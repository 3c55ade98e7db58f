using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The program's about box: title, version, copyright and the maker's contact details of the
    /// edition in use.
    /// </summary>
    internal class AboutDialog : Form
    {
        public AboutDialog()
            : this(ServiceLocator.GetServices())
        {
        }

        public AboutDialog(IProjectInfo projectInfo)
        {
            Text = projectInfo.Title;
            AboutLayout.Fill(this, projectInfo.Icon, new[]
            {
                projectInfo.Title,
                projectInfo.Version,
                projectInfo.Copyright,
                projectInfo.Address,
                projectInfo.Email,
            });
        }
    }

    /// <summary>
    /// The about box of the loudspeaker system of the project (tcew sets the system shown).
    /// </summary>
    internal class AboutSystemDialog : Form
    {
        private readonly IProjectInfo projectInfo;

        public AboutSystemDialog(IProjectInfo projectInfo)
        {
            this.projectInfo = projectInfo;
            Text = projectInfo.Title;
        }

        public void tcew(ISystemInfo system)
        {
            Controls.Clear();
            Text = system.Title;
            AboutLayout.Fill(this, projectInfo.Icon, new[] { system.Title, system.Description });
        }
    }

    /// <summary>
    /// The shared look of the about boxes: the icon, the lines of text, and an OK button.
    /// </summary>
    internal static class AboutLayout
    {
        public static void Fill(Form form, Icon icon, string[] lines)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.ClientSize = new Size(420, 200);
            if (icon != null)
            {
                form.Icon = icon;
            }
            Label text = new Label
            {
                Text = string.Join("\r\n", lines),
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                TextAlign = ContentAlignment.MiddleLeft
            };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            form.Controls.Add(text);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            form.CancelButton = ok;
        }
    }
}
