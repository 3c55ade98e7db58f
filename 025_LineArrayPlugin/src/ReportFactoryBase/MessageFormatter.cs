using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Geometry;
using LineArrayPlugin;

namespace ReportFactoryBase
{
    /// <summary>Makes the routing matrix views (ProjectMessageViewFactory's chart views).</summary>
    internal class MessageFormatter : ChartViewSource
    {
        public ChartView CreateView() => new RoutingMatrixView(new ConfigurationBuilder().Build());
    }

    /// <summary>
    /// The routing matrix view: a drop-down list of the row labels (an EditorView) with a reset
    /// button above the chart. SelectionChanged is raised only when the user picks an entry, not
    /// when SelectedIndex or Labels are set.
    /// </summary>
    internal class RoutingMatrixView : UserControl, ChartView
    {
        private readonly EditorView list = new EditorView { Dock = DockStyle.Fill };
        private readonly Button reset = new Button { Text = "Reset", Dock = DockStyle.Right, AutoSize = true };
        private List<string> labels = new List<string>();

        public RoutingMatrixView(IChartContainer chart)
        {
            Chart = chart;
            var bar = new Panel { Dock = DockStyle.Top, Height = list.Height };
            bar.Controls.Add(list);
            bar.Controls.Add(reset);
            var chartControl = (Control)chart.GetView();
            chartControl.Dock = DockStyle.Fill;
            Controls.Add(chartControl);
            Controls.Add(bar);
            list.SelectionChanged += () => SelectionChanged?.Invoke(list.SelectedIndex);
            reset.Click += (sender, e) => ResetRequested?.Invoke();
        }

        public event Action<int> SelectionChanged;

        public event Action ResetRequested;

        public IChartContainer Chart { get; }

        public IEnumerable<string> Labels
        {
            get => labels;
            set
            {
                labels = value.ToList();
                list.SetItems(labels);
            }
        }

        public int SelectedIndex
        {
            get => list.SelectedIndex;
            set => list.SelectedIndex = value;
        }

        public object GetControl() => this;
    }
}
