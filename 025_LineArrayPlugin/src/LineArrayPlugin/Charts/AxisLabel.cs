using System.Drawing;
using ALSAZO.GUI;

namespace LineArrayPlugin
{
    /// <summary>
    /// An axis of a ChartBase: its range, title and colours. Until it is set on a chart it keeps
    /// its settings itself; once set, it reads and writes the chart's own axis (008's Axis, which
    /// the chart replaces at each layout) and redraws the chart on a change.
    /// </summary>
    internal class AxisLabel
    {
        private readonly ALSAZO.GUI.Axis detached = new ALSAZO.GUI.Axis();
        private ChartBase chart;
        private bool horizontal;

        private ALSAZO.GUI.Axis Target => chart == null ? detached : (horizontal ? chart.BaseXAxis : chart.LeftYAxis);

        internal void Attach(ChartBase owner, bool isXAxis)
        {
            ALSAZO.GUI.Axis from = Target;
            chart = owner;
            horizontal = isXAxis;
            ALSAZO.GUI.Axis to = Target;
            to.axis_MinVal = from.axis_MinVal;
            to.Maximum = from.Maximum;
            to.axis_Caption = from.axis_Caption;
            to.axis_Colour = from.axis_Colour;
            to.axis_DefaultLength = from.axis_DefaultLength;
            owner.Invalidate();
        }

        private void Changed()
        {
            chart?.Invalidate();
        }

        public float Minimum
        {
            get { return Target.axis_MinVal; }
            set { Target.axis_MinVal = value; Changed(); }
        }

        public float Maximum
        {
            get { return Target.Maximum; }
            set { Target.Maximum = value; Changed(); }
        }

        public string Title
        {
            get { return Target.axis_Caption; }
            set { Target.axis_Caption = value; Changed(); }
        }

        public string Text
        {
            get { return Title; }
            set { Title = value; }
        }

        public Color Color
        {
            get { return Target.axis_Colour; }
            set { Target.axis_Colour = value; Changed(); }
        }

        public Color TitleColor
        {
            get { return Color; }
            set { Color = value; }
        }

        public Color TextColor
        {
            get { return Color; }
            set { Color = value; }
        }

        /// <summary>A sample label whose width the tick labels are laid out for ("888").</summary>
        public string LabelWidthSample
        {
            get { return Target.axis_DefaultLength; }
            set { Target.axis_DefaultLength = value; Changed(); }
        }

        public bool ShowLabels { get; set; } = true;

        public bool UnitVisible { get; set; } = true;

        /// <summary>The pixel column where the plot, and so this axis, begins.</summary>
        public int Left => chart == null ? 0 : chart.PlotArea.Left;

        /// <summary>The pixel column where the plot, and so this axis, ends.</summary>
        public int Right => chart == null ? 0 : chart.PlotArea.Right;
    }
}
