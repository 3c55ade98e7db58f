using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ALSAZO.GUI;

namespace LineArrayPlugin
{
    /// <summary>
    /// An axis of a ChartBase: its range, title and colours. Until it is set on a chart it keeps
    /// its settings itself; once set, it reads and writes the chart's own axis (008's Axis) and
    /// redraws the chart on a change.
    /// </summary>
    internal class AxisLabel
    {
        private readonly ALSAZO.GUI.Axis detached = new ALSAZO.GUI.Axis();
        private ChartBase chart;
        private AxisPlace place;

        /// <summary>Which of the chart's axes a label stands for.</summary>
        internal enum AxisPlace
        {
            X,
            Left,
            Right
        }

        private ALSAZO.GUI.Axis Target
        {
            get
            {
                if (chart == null) return detached;
                switch (place)
                {
                    case AxisPlace.X:
                        return chart.BaseXAxis;
                    case AxisPlace.Left:
                        return chart.LeftYAxis;
                    default:
                        return chart.RightYAxis;
                }
            }
        }

        internal void Attach(ChartBase owner, AxisPlace axis)
        {
            ALSAZO.GUI.Axis from = Target;
            chart = owner;
            place = axis;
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

        public Color LabelColor
        {
            get { return Color; }
            set { Color = value; }
        }

        public string LabelStringFormat
        {
            get { return LabelWidthSample; }
            set { LabelWidthSample = value; }
        }

        /// <summary>Whether Add widens the range to take in the points it is given.</summary>
        public bool AutoRescale { get; set; } = true;

        /// <summary>
        /// Puts labelled ticks on this axis at the points' values (the labels shown where the
        /// points' label flags ask for them), widening the range to them while AutoRescale is set.
        /// </summary>
        public void Add(IEnumerable<ChartPoint> points)
        {
            var list = points.ToList();
            if (AutoRescale && list.Count > 0)
            {
                Minimum = (float)Math.Min(Minimum, list.Min(point => point.Value));
                Maximum = (float)Math.Max(Maximum, list.Max(point => point.Value));
            }
            if (chart != null)
            {
                chart.SetTicks(place, list);
            }
        }

        public bool ShowLabels { get; set; } = true;

        public bool UnitVisible { get; set; } = true;

        /// <summary>The pixel column where the plot, and so this axis, begins.</summary>
        public int Left => chart == null ? 0 : chart.PlotArea.Left;

        /// <summary>The pixel column where the plot, and so this axis, ends.</summary>
        public int Right => chart == null ? 0 : chart.PlotArea.Right;
    }
}
