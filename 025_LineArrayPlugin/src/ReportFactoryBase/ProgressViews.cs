using System.Drawing;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>
    /// The progress dialog of a long run (the system-definition scan): a bar from 0 to Maximum at
    /// Value, shown without blocking and closed by its presenter.
    /// </summary>
    internal class tuek : Form, Geometry.IProgressDialog
    {
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Fill, Minimum = 0 };

        public tuek()
        {
            Text = "Progress";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 32);
            Padding = new Padding(6);
            Controls.Add(bar);
        }

        public int Maximum
        {
            get => bar.Maximum;
            set => bar.Maximum = value;
        }

        public int Value
        {
            get => bar.Value;
            set => bar.Value = System.Math.Max(bar.Minimum, System.Math.Min(bar.Maximum, value));
        }
    }

    /// <summary>The user interface's thread under the name the import runner's caller gives it.</summary>
    internal class tudu : GuiFrameworkImpl
    {
    }
}
