/*
 * Supplies the built-in optimizer as a panel that shows the optimizer state pushed in from outside
 * and turns user choices into events. CurrentMode, FilterSets and SelectedSet redraw the radio
 * buttons and the list under the updating flag, so only user clicks and selections reach
 * ModeChanged and FilterSetSelected. The list box shows set names in the order of filterSets, so a
 * list index is also an index into that list for the id or the name. The buttons raise request
 * events, carrying the selected set where one is needed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LineArrayPlugin;

namespace ReportFactoryBase
{
    /// <summary>Gives the built-in optimizer: a new panel each call (one for each line array editor).</summary>
    internal class BuiltInOptimizerProvider : Geometry.IOptimizerProvider
    {
        /// <summary>
        /// A new panel for each call, so each editor has its own selection and mode.
        /// </summary>
        public Geometry.OptimizerBase GetOptimizer()
        {
            return new OptimizerPanel();
        }
    }

    /// <summary>
    /// The built-in optimizer's panel: the filter mode (bypass, disabled, filtered), the list of
    /// filter sets with the selected one, and buttons that ask for a new optimization, for
    /// removing the selected set, and for exporting or transmitting the filters (these two only
    /// while filter export is enabled). Setting a value from outside raises no event; the user's
    /// choices do.
    /// </summary>
    internal class OptimizerPanel : UserControl, Geometry.OptimizerBase
    {
        private readonly RadioButton bypass = new RadioButton { Text = "Bypass", AutoSize = true };
        private readonly RadioButton disabled = new RadioButton { Text = "Disabled", AutoSize = true };
        private readonly RadioButton filtered = new RadioButton { Text = "Filtered", AutoSize = true };
        private readonly ListBox sets = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly Button optimize = new Button { Text = "New optimization", AutoSize = true };
        private readonly Button remove = new Button { Text = "Remove", AutoSize = true };
        private readonly Button export = new Button { Text = "Export", AutoSize = true };
        private readonly Button transmit = new Button { Text = "Transmit", AutoSize = true };
        /// <summary>
        /// Pairs of set id and display name, in list order.
        /// </summary>
        private List<Tuple<ulong, string>> filterSets = new List<Tuple<ulong, string>>();
        private Geometry.OptimizerMode mode = Geometry.OptimizerMode.Bypass;
        private bool updating;

        public OptimizerPanel()
        {
            Size = new Size(320, 220);
            var modes = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            modes.Controls.AddRange(new Control[] { bypass, disabled, filtered });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { optimize, remove, export, transmit });
            // The filling list is added first, so it is docked last and takes the space the top
            // and bottom panels leave.
            Controls.Add(sets);
            Controls.Add(modes);
            Controls.Add(buttons);
            bypass.CheckedChanged += (sender, e) => OnModeChosen(bypass, Geometry.OptimizerMode.Bypass);
            disabled.CheckedChanged += (sender, e) => OnModeChosen(disabled, Geometry.OptimizerMode.Disabled);
            filtered.CheckedChanged += (sender, e) => OnModeChosen(filtered, Geometry.OptimizerMode.Filtered);
            sets.SelectedIndexChanged += OnSetChosen;
            // New optimization raises ExportRequested, and the Export button below raises
            // EditRequested.
            optimize.Click += (sender, e) => ExportRequested?.Invoke();
            remove.Click += (sender, e) =>
            {
                // Remove with no selection does nothing.
                if (sets.SelectedIndex >= 0)
                {
                    FilterSetRemoved?.Invoke(filterSets[sets.SelectedIndex].Item1);
                }
            };
            export.Click += (sender, e) => EditRequested?.Invoke();
            // Transmit passes the selected set's name, or null when none is selected.
            transmit.Click += (sender, e) => TransmitRequested?.Invoke(sets.SelectedIndex >= 0 ? filterSets[sets.SelectedIndex].Item2 : null);
            // Export and Transmit start disabled.
            EnableFilterExport = false;
            ShowMode();
        }

        public event Action<Geometry.OptimizerMode> ModeChanged;

        public event Action<ulong> FilterSetAdded;

        public event Action<ulong> FilterSetSelected;

        public event Action ExportRequested;

        public event Action<ulong> FilterSetRemoved;

        public event Action EditRequested;

        public event Action<string> TransmitRequested;

        public Geometry.OptimizerMode CurrentMode
        {
            get { return mode; }
            set
            {
                mode = value;
                ShowMode();
            }
        }

        public IList<Tuple<ulong, string>> FilterSets
        {
            set
            {
                // The selected id is read before the list is replaced and is selected again by id
                // afterwards; clearing raises nothing under the flag. If that id is gone,
                // FindIndex gives -1 and the list ends with no selection.
                ulong selected = SelectedSet;
                filterSets = value.ToList();
                updating = true;
                sets.Items.Clear();
                sets.Items.AddRange(filterSets.Select(set => (object)set.Item2).ToArray());
                updating = false;
                SelectedSet = selected;
            }
        }

        public ulong SelectedSet
        {
            // 0 stands for no selection.
            get { return sets.SelectedIndex >= 0 ? filterSets[sets.SelectedIndex].Item1 : 0; }
            set
            {
                updating = true;
                // Selecting again raises no FilterSetSelected, because of the updating flag.
                sets.SelectedIndex = filterSets.FindIndex(set => set.Item1 == value);
                updating = false;
            }
        }

        public bool EnableFilterExport
        {
            get { return export.Enabled; }
            set
            {
                export.Enabled = value;
                transmit.Enabled = value;
            }
        }

        public object GetGui()
        {
            return this;
        }

        private void ShowMode()
        {
            updating = true;
            // Each assignment fires that radio button's CheckedChanged; the flag keeps them from
            // raising ModeChanged.
            bypass.Checked = mode == Geometry.OptimizerMode.Bypass;
            disabled.Checked = mode == Geometry.OptimizerMode.Disabled;
            filtered.Checked = mode == Geometry.OptimizerMode.Filtered;
            updating = false;
        }

        private void OnModeChosen(RadioButton button, Geometry.OptimizerMode chosen)
        {
            // Changing the radio choice fires twice, once for the button cleared and once for the
            // one checked. Only the checked one passes, and a mode equal to the stored one is not
            // told again.
            if (updating || !button.Checked || mode == chosen)
            {
                return;
            }
            mode = chosen;
            ModeChanged?.Invoke(chosen);
        }

        private void OnSetChosen(object sender, EventArgs e)
        {
            // A selection lost to -1 tells nothing.
            if (!updating && sets.SelectedIndex >= 0)
            {
                FilterSetSelected?.Invoke(filterSets[sets.SelectedIndex].Item1);
            }
        }
    }
}
