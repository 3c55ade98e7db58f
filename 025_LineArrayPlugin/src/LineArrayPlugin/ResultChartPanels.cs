using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// The frequency response window: hosts the FrequencyChart of the receivers' levels for the
    /// project. uvoe gets the chart's status text, fgit the picture "Save image" takes; adgg
    /// takes up the project anew after a mapping change and adgc redraws (as rykr and rykq below).
    /// </summary>
    internal class ExportOptions : DockContent, IImageSource
    {
        private readonly ProjectModel project;
        private readonly FrequencyChart chart;

        public ExportOptions(ProjectModel project, IEntryTracker entryTracker, IChangeReceiver changeReceiver)
        {
            this.project = project;
            Text = "Frequency Response";
            TabText = Text;
            // The chart keeps LegendHeight pixels free above the highest curve when it scales itself.
            chart = new FrequencyChart(entryTracker, changeReceiver) { Dock = DockStyle.Fill, Project = project, LegendHeight = 20 };
            Controls.Add(chart);
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Save image", null, (sender, e) => fgit?.Invoke(GetImage()));
            chart.ContextMenuStrip = menu;
        }

        public MessageHandler uvoe
        {
            get => chart.StatusHandler;
            set => chart.StatusHandler = value;
        }

        public BitmapHandler fgit { get; set; }

        public void adgg() => chart.Project = project;

        public void adgc() => chart.RefreshChart();

        /// <summary>The key MainWindow.GetDockContent finds this window by in a saved layout.</summary>
        protected override string GetPersistString() => "FrequencyResponse";

        /// <summary>The receivers' frequency responses drawn on a new picture (the report's).</summary>
        public Bitmap RenderReceiverMap(int width, int height) => chart.RenderBitmap(width, height);

        /// <summary>File > Export picture takes the chart as the window shows it.</summary>
        public bool HasImage() => chart.Visible;

        public Bitmap GetImage() => RenderReceiverMap(chart.Width, chart.Height);

        public Bitmap CaptureImage(int width, int height) => RenderReceiverMap(width, height);
    }

    /// <summary>
    /// The time-of-arrival window: hosts the TimeOfArrivalChart of the project's sources at the
    /// receiver selected last; a click
    /// on the chart's axes opens the main window's options at the chart's page. xcgb gets the zoom text, kenn the
    /// picture "Save image" takes; rykr takes up the project's sources anew, rykq redraws.
    /// </summary>
    internal class TimeOfArrivalPanelType : DockContent, IChangeReceiver, IImageSource
    {
        private readonly ProjectModel project;
        private readonly TimeOfArrivalChart chart;

        public TimeOfArrivalPanelType(ProjectModel project, IEntryTracker entryTracker, IObjectCollection soundSources)
        {
            this.project = project;
            Text = "Time of Arrival";
            TabText = Text;
            chart = new TimeOfArrivalChart(entryTracker, soundSources, this) { Dock = DockStyle.Fill, Project = project };
            // The chart shows the arrivals at the receiver selected last (its region).
            soundSources.ValueChanged += selected => chart.CurrentRegion = selected as ReceiverModel ?? chart.CurrentRegion;
            Controls.Add(chart);
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Save image", null, (sender, e) => kenn?.Invoke(GetImage()));
            chart.ContextMenuStrip = menu;
        }

        public MessageHandler xcgb
        {
            get => chart.ZoomInfo;
            set => chart.ZoomInfo = value;
        }

        public BitmapHandler kenn { get; set; }

        public void rykr() => chart.Project = project;

        public void rykq() => chart.RefreshChart();

        /// <summary>File > Export picture takes the chart as the window shows it.</summary>
        public bool HasImage() => chart.Visible;

        public Bitmap GetImage() => CaptureImage(chart.Width, chart.Height);

        public Bitmap CaptureImage(int width, int height) => chart.RenderBitmap(width, height);

        /// <summary>The key MainWindow.GetDockContent finds this window by in a saved layout.</summary>
        protected override string GetPersistString() => "TimeOfArrival";

        public void ReceiveChange(ChangeKind kind)
        {
            (MainWindowHost.pwvx as MainWindow)?.OpenOptions(kind);
        }
    }
}
