using System;
using System.Windows.Forms;

namespace Geometry
{
    /// <summary>
    /// The line array editor's filter panel: one row per element view, listed top down (or bottom
    /// up for a mirrored array), and an "Optimize" button that asks for an optimization while it
    /// is enabled.
    /// </summary>
    internal class FilterControl : UserControl
    {
        private readonly FlowLayoutPanel elements = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            AutoScroll = true,
        };

        private readonly Button optimize = new Button { Text = "Optimize", Dock = DockStyle.Bottom, AutoSize = true };

        public FilterControl()
        {
            Controls.Add(elements);
            Controls.Add(optimize);
            optimize.Click += (sender, e) => OptimizationRequested?.Invoke();
        }

        public event Action OptimizationRequested;

        public bool IsOptimizationEnabled
        {
            get { return optimize.Enabled; }
            set { optimize.Enabled = value; }
        }

        /// <summary>Adds the element's view (when it is a control) as the last row.</summary>
        public void AddElement(IElementView view)
        {
            var control = view as Control;
            if (control != null)
                elements.Controls.Add(control);
        }

        public void RemoveElement(IElementView view)
        {
            var control = view as Control;
            if (control != null)
                elements.Controls.Remove(control);
        }

        /// <summary>Lists the elements bottom up, as a mirrored array hangs.</summary>
        public void ShowMirrored()
        {
            elements.FlowDirection = FlowDirection.BottomUp;
        }

        public void ShowStandard()
        {
            elements.FlowDirection = FlowDirection.TopDown;
        }
    }
}
