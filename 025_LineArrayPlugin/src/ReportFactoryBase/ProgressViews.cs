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
        private bool finished;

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

        /// <summary>Shown modally: the import's worker sends its progress and the close to this
        /// thread, which waits here until the close comes (FileImportController, ImportProgressRunner);
        /// closed otherwise, the worker would wait for this thread for ever.</summary>
        void Geometry.IProgressDialog.Show()
        {
            ShowDialog();
        }

        void Geometry.IProgressDialog.Close()
        {
            finished = true;
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = !finished;
            base.OnFormClosing(e);
        }
    }

    /// <summary>Makes the progress dialog of a run (a new one each call).</summary>
    internal class ProgressViewFactory : Geometry.IProgressViewFactory
    {
        public Geometry.IProgressDialog CreateView()
        {
            return new tuek();
        }
    }

    /// <summary>Makes the progress bar of a calculation (a new one each call).</summary>
    internal class ProgressBarFactory : Geometry.IProgressBarFactory
    {
        public Geometry.ngeq CreateProgressBar()
        {
            return new CalculationProgressBar();
        }
    }

    /// <summary>
    /// The progress bar of a calculation: the current stage's and the whole run's progress, with
    /// their estimated remaining times; hidden while no run goes on.
    /// </summary>
    internal class CalculationProgressBar : TableLayoutPanel, Geometry.ngeq
    {
        private readonly ProgressBar stage = new ProgressBar { Dock = DockStyle.Fill, Maximum = 1000 };
        private readonly ProgressBar total = new ProgressBar { Dock = DockStyle.Fill, Maximum = 1000 };
        private readonly Label stageTime = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly Label totalTime = new Label { AutoSize = true, Anchor = AnchorStyles.Left };

        public CalculationProgressBar()
        {
            ColumnCount = 2;
            RowCount = 2;
            AutoSize = true;
            Dock = DockStyle.Bottom;
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Controls.Add(stage, 0, 0);
            Controls.Add(stageTime, 1, 0);
            Controls.Add(total, 0, 1);
            Controls.Add(totalTime, 1, 1);
            Visible = false;
        }

        public void bqqq()
        {
            stage.Value = 0;
            total.Value = 0;
            stageTime.Text = "";
            totalTime.Text = "";
            Visible = true;
        }

        public void bqqr()
        {
            Visible = false;
        }

        public void bqqs(float stageProgress, float totalProgress, System.TimeSpan stageRemaining, System.TimeSpan totalRemaining)
        {
            stage.Value = (int)(System.Math.Max(0f, System.Math.Min(1f, stageProgress)) * stage.Maximum);
            total.Value = (int)(System.Math.Max(0f, System.Math.Min(1f, totalProgress)) * total.Maximum);
            stageTime.Text = stageRemaining.ToString(@"hh\:mm\:ss");
            totalTime.Text = totalRemaining.ToString(@"hh\:mm\:ss");
        }
    }

    /// <summary>The user interface's thread under the name the import runner's caller gives it.</summary>
    internal class tudu : GuiFrameworkImpl
    {
    }
}
