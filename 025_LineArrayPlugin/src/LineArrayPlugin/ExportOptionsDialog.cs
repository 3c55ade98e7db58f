using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// What the project report holds (vvav): a time stamp in the file name (cxrj), the side view
    /// (cxrk), the audience zones' maps and levels (cxrl, cxrm) and the receivers (cxrq).
    /// </summary>
    internal class ReportContentOptions
    {
        public bool cxrj { get; set; }

        public bool cxrk { get; set; } = true;

        public bool cxrl { get; set; } = true;

        public bool cxrm { get; set; } = true;

        public bool cxrq { get; set; } = true;
    }

    /// <summary>
    /// Asks what goes into the project report before it is written. The side view can be chosen
    /// only when a source is selected (it shows that source).
    /// </summary>
    internal class ExportOptionsDialog : Form
    {
        private readonly CheckBox timeStamp = new CheckBox { Text = "Add date and time to the file name", AutoSize = true };
        private readonly CheckBox sideView = new CheckBox { Text = "Side view", AutoSize = true, Checked = true };
        private readonly CheckBox zoneMaps = new CheckBox { Text = "Audience zone mapping", AutoSize = true, Checked = true };
        private readonly CheckBox zoneLevels = new CheckBox { Text = "Audience zone levels", AutoSize = true, Checked = true };
        private readonly CheckBox receivers = new CheckBox { Text = "Receivers", AutoSize = true, Checked = true };

        public ExportOptionsDialog(bool hasSelection)
        {
            Text = "Report";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 190);
            sideView.Enabled = hasSelection;
            sideView.Checked = hasSelection;

            FlowLayoutPanel options = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            options.Controls.AddRange(new Control[] { timeStamp, sideView, zoneMaps, zoneLevels, receivers });
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(options);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The choices as they stand (read after OK).
        /// </summary>
        public ReportContentOptions vvav
        {
            get
            {
                return new ReportContentOptions
                {
                    cxrj = timeStamp.Checked,
                    cxrk = sideView.Checked,
                    cxrl = zoneMaps.Checked,
                    cxrm = zoneLevels.Checked,
                    cxrq = receivers.Checked,
                };
            }
        }
    }
}
