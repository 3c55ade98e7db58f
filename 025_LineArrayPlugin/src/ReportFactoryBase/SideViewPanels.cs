using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>
    /// The side view as its window shows it (Geometry.ngeu): the chart framed by its ruler (fykf)
    /// fills it, the sidebar with the colour legend (fykg) stands at its right, and a hint above
    /// the chart tells while nothing is selected (fykh).
    /// </summary>
    internal class ColorLegendPanel : Panel, Geometry.ngeu
    {
        private readonly Label hint = new Label { Text = BRASATRA.Focus.Strings.HintNoSelection, Dock = DockStyle.Top, TextAlign = ContentAlignment.MiddleCenter, Visible = false };

        public ColorLegendPanel()
        {
            Controls.Add(hint);
        }

        public void fykg(object legend)
        {
            ((Control)legend).Dock = DockStyle.Right;
            Controls.Add((Control)legend);
        }

        public void fykf(object frame)
        {
            ((Control)frame).Dock = DockStyle.Fill;
            Controls.Add((Control)frame);
            // Docked controls are laid out from the back of the z-order: the filling frame last.
            ((Control)frame).BringToFront();
        }

        public void fykh(bool showImportHint)
        {
            hint.Visible = showImportHint;
        }
    }

    /// <summary>
    /// The side view's sidebar (Geometry.ngdy): a switch for the colour legend (aarz; agfj when the
    /// user flips it), the legend (jbko), shown while it is switched on and there are levels to
    /// explain (aasa), and a button that asks for the options (agfk).
    /// </summary>
    internal class SidebarSettingsView : Panel, Geometry.ngdy
    {
        private readonly CheckBox legendSwitch = new CheckBox { Text = "Legend", Dock = DockStyle.Top };
        private readonly Button optionsButton = new Button { Text = "Options...", Dock = DockStyle.Bottom };
        private Control legend;
        private bool ready;

        public SidebarSettingsView()
        {
            Width = 80;
            Controls.Add(legendSwitch);
            Controls.Add(optionsButton);
            legendSwitch.CheckedChanged += (sender, e) =>
            {
                ShowLegend();
                agfj?.Invoke();
            };
            optionsButton.Click += (sender, e) => agfk?.Invoke();
        }

        public event Action agfk;

        public event Action agfj;

        public bool aarz
        {
            get => legendSwitch.Checked;
            set => legendSwitch.Checked = value;
        }

        public bool aasa
        {
            get => ready;
            set
            {
                ready = value;
                ShowLegend();
            }
        }

        public void jbko(LineArrayPlugin.ColorSpectrumControl legend)
        {
            this.legend = legend;
            legend.Dock = DockStyle.Fill;
            Controls.Add(legend);
            legend.BringToFront();
            ShowLegend();
        }

        public object jbkn()
        {
            return this;
        }

        private void ShowLegend()
        {
            if (legend != null)
            {
                legend.Visible = aarz && ready;
            }
        }
    }
}
