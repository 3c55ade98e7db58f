using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The mapping toolbar of the main window (hudo): mapping on or off, the frequency, the band
    /// width, the weighting, absolute or relative levels with the relative range, and which sources
    /// and audience areas the mapping takes. pkif tells any change of these; pkig a change of what
    /// is shown (mapping on, relative), pkih a change of the relative range.
    /// </summary>
    internal class FrequencyPlotSettings : IElementSink
    {
        private static readonly string[] BandwidthNames = { "1/3 octave", "1/1 octave", "3 octaves", "Broadband", "Full range" };
        private static readonly string[] WeightingNames = { "Unweighted", "A-weighted", "Relative to reference" };

        private readonly ToolStrip strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.None };
        private readonly ToolStripButton mappingButton = new ToolStripButton("Mapping") { CheckOnClick = true };
        private readonly ToolStripComboBox frequencyBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ToolStripComboBox bandwidthBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ToolStripComboBox weightingBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ToolStripButton relativeButton = new ToolStripButton("Relative") { CheckOnClick = true };
        private readonly ToolStripComboBox rangeBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ToolStripDropDownButton sourcesButton = new ToolStripDropDownButton("Sources");
        private readonly ToolStripDropDownButton areasButton = new ToolStripDropDownButton("Audience areas");

        private List<IWorkspaceItem> sources = new List<IWorkspaceItem>();
        private List<IElement2> elements = new List<IElement2>();
        private List<IWorkspaceItem> selectedSources = new List<IWorkspaceItem>();
        private List<IElement2> selectedElements = new List<IElement2>();
        private List<AudienceZoneBase> zones = new List<AudienceZoneBase>();
        private IWorkspaceItem current;
        private BandSet bands;
        private bool expertMode;
        private bool updating;

        public FrequencyPlotSettings()
        {
            bandwidthBox.Items.AddRange(BandwidthNames);
            bandwidthBox.SelectedIndex = 0;
            weightingBox.Items.AddRange(WeightingNames);
            weightingBox.SelectedIndex = 0;
            strip.Items.AddRange(new ToolStripItem[] { mappingButton, frequencyBox, bandwidthBox, weightingBox, relativeButton, rangeBox, sourcesButton, areasButton });
            mappingButton.CheckedChanged += (sender, e) => OnChanged(true, false);
            frequencyBox.SelectedIndexChanged += (sender, e) => OnChanged(false, false);
            bandwidthBox.SelectedIndexChanged += (sender, e) => OnChanged(false, false);
            weightingBox.SelectedIndexChanged += (sender, e) => OnChanged(false, false);
            relativeButton.CheckedChanged += (sender, e) => OnChanged(true, false);
            rangeBox.SelectedIndexChanged += (sender, e) => OnChanged(false, true);
            UpdateExpertItems();
        }

        public event EventHandler pkif;

        public event EventHandler pkig;

        public event EventHandler pkih;

        /// <summary>
        /// The toolbar to put into the window.
        /// </summary>
        public ToolStrip hudo
        {
            get { return strip; }
        }

        /// <summary>
        /// The bands whose centre frequencies the frequency list offers.
        /// </summary>
        public BandSet Bands
        {
            get
            {
                return bands;
            }

            set
            {
                bands = value;
                double current = Frequency;
                Silently(() =>
                {
                    frequencyBox.Items.Clear();
                    if (bands != null)
                    {
                        frequencyBox.Items.AddRange(bands.bahz().Select(f => (object)FormatFrequency(f)).ToArray());
                    }
                });
                Frequency = current;
            }
        }

        /// <summary>
        /// In expert mode the weighting relative to the reference can be chosen too.
        /// </summary>
        public bool ExpertMode
        {
            get
            {
                return expertMode;
            }

            set
            {
                expertMode = value;
                UpdateExpertItems();
            }
        }

        public bool MappingOn
        {
            get { return mappingButton.Checked; }
            set { Silently(() => mappingButton.Checked = value); }
        }

        /// <summary>
        /// The centre frequency in Hz (0 while no bands are known).
        /// </summary>
        public double Frequency
        {
            get
            {
                return bands == null || frequencyBox.SelectedIndex < 0 ? 0 : bands.feqb(frequencyBox.SelectedIndex);
            }

            set
            {
                if (bands == null || frequencyBox.Items.Count == 0)
                {
                    return;
                }
                int index = Math.Max(0, Math.Min(frequencyBox.Items.Count - 1, bands.bahz(value)));
                Silently(() => frequencyBox.SelectedIndex = index);
            }
        }

        /// <summary>
        /// The band the level is taken over, around the frequency: 0 a third octave, 1 an octave,
        /// 2 three octaves, 3 and 4 the whole range.
        /// </summary>
        public LoadStage Bandwidth
        {
            get { return (LoadStage)Math.Max(0, bandwidthBox.SelectedIndex); }
            set { Silently(() => bandwidthBox.SelectedIndex = Clamp((int)value, BandwidthNames.Length)); }
        }

        /// <summary>
        /// 0 unweighted, 1 A-weighted, 2 relative to the reference.
        /// </summary>
        public SaveStage Weighting
        {
            get { return (SaveStage)Math.Max(0, weightingBox.SelectedIndex); }
            set { Silently(() => weightingBox.SelectedIndex = Clamp((int)value, weightingBox.Items.Count)); }
        }

        public bool Relative
        {
            get { return relativeButton.Checked; }
            set { Silently(() => relativeButton.Checked = value); }
        }

        /// <summary>
        /// The level range in dB that the relative mapping spans.
        /// </summary>
        public double RelativeRangeDb
        {
            get
            {
                double range;
                return rangeBox.SelectedItem != null && double.TryParse((string)rangeBox.SelectedItem, NumberStyles.Float, CultureInfo.InvariantCulture, out range) ? range : 0;
            }

            set
            {
                string text = value.ToString(CultureInfo.InvariantCulture);
                Silently(() =>
                {
                    if (!rangeBox.Items.Contains(text))
                    {
                        rangeBox.Items.Add(text);
                    }
                    rangeBox.SelectedItem = text;
                });
            }
        }

        /// <summary>
        /// The sources the mapping takes.
        /// </summary>
        public IList<IWorkspaceItem> SelectedSources
        {
            get { return selectedSources.ToList(); }
        }

        /// <summary>
        /// The audience areas the mapping covers.
        /// </summary>
        public IList<IElement2> SelectedElements
        {
            get { return selectedElements.ToList(); }
        }

        /// <summary>
        /// All sources of the project, offered in the sources list.
        /// </summary>
        public IEnumerable<IWorkspaceItem> AllSources
        {
            get
            {
                return sources;
            }

            set
            {
                SetItems(value == null ? new List<IWorkspaceItem>() : value.ToList());
            }
        }

        /// <summary>
        /// The project's coverage links between areas, kept for the next refresh of the lists.
        /// </summary>
        public object Connectors { get; set; }

        /// <summary>
        /// The relative ranges offered, separated by ';' ("6;12;18;24").
        /// </summary>
        public void bcqf(string ranges)
        {
            double current = RelativeRangeDb;
            Silently(() =>
            {
                rangeBox.Items.Clear();
                foreach (string range in (ranges ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    rangeBox.Items.Add(range.Trim());
                }
            });
            if (current > 0)
            {
                RelativeRangeDb = current;
            }
        }

        /// <summary>
        /// Checks exactly these sources, of those listed.
        /// </summary>
        public void bcqe(List<IWorkspaceItem> active)
        {
            selectedSources = active.Where(sources.Contains).ToList();
            RebuildSourceItems();
        }

        /// <summary>
        /// The project's audience zones: their areas are the ones the areas list offers.
        /// </summary>
        public void bcqg(List<AudienceZoneBase> projectZones)
        {
            zones = projectZones == null ? new List<AudienceZoneBase>() : projectZones.ToList();
            SetElements(zones.SelectMany(zone => zone.Layout.Elements));
        }

        /// <summary>
        /// Checks exactly these audience areas, of those listed (a new project keeps the old
        /// project's mapped areas, whose zones are gone).
        /// </summary>
        public void yohh(List<IElement2> active)
        {
            selectedElements = active.Where(elements.Contains).ToList();
            RebuildAreaItems();
        }

        public void SetItems(List<IWorkspaceItem> items)
        {
            sources = items ?? new List<IWorkspaceItem>();
            selectedSources.RemoveAll(source => !sources.Contains(source));
            RebuildSourceItems();
        }

        public void SetViews(List<IWorkspaceItem> items)
        {
            SetItems(items);
        }

        /// <summary>
        /// The project tells its current source whenever its mapped areas change: while no source
        /// is chosen, the mapping takes a source that has become current (if it is listed). One
        /// that stays current is not taken again once the user has unticked it.
        /// </summary>
        public void SetCurrent(IWorkspaceItem item)
        {
            bool becameCurrent = item != current;
            current = item;
            if (becameCurrent && selectedSources.Count == 0 && item != null && sources.Contains(item))
            {
                selectedSources.Add(item);
                RebuildSourceItems();
            }
        }

        public void SetElements(IEnumerable<IElement2> items)
        {
            elements = items == null ? new List<IElement2>() : items.ToList();
            selectedElements.RemoveAll(element => !elements.Contains(element));
            RebuildAreaItems();
        }

        private void RebuildSourceItems()
        {
            sourcesButton.DropDownItems.Clear();
            foreach (IWorkspaceItem source in sources)
            {
                IWorkspaceItem item = source;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(source.Label) { CheckOnClick = true, Checked = selectedSources.Contains(source) };
                menuItem.CheckedChanged += (sender, e) => Toggle(selectedSources, item, menuItem.Checked);
                sourcesButton.DropDownItems.Add(menuItem);
            }
            sourcesButton.Enabled = sources.Count > 0;
            // The project's mapping lists follow the toolbar's choice, also when the project hands
            // in its lists (a new project starts without them).
            OnChanged(false, false);
        }

        private void RebuildAreaItems()
        {
            areasButton.DropDownItems.Clear();
            int number = 1;
            foreach (IElement2 element in elements)
            {
                IElement2 item = element;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(string.Format(CultureInfo.CurrentCulture, "Area {0}", number++)) { CheckOnClick = true, Checked = selectedElements.Contains(element) };
                menuItem.CheckedChanged += (sender, e) => Toggle(selectedElements, item, menuItem.Checked);
                areasButton.DropDownItems.Add(menuItem);
            }
            areasButton.Enabled = elements.Count > 0 && zones.Count > 0;
            OnChanged(false, false);
        }

        private void Toggle<T>(List<T> selection, T item, bool selected)
        {
            if (selected && !selection.Contains(item))
            {
                selection.Add(item);
            }
            else if (!selected)
            {
                selection.Remove(item);
            }
            OnChanged(false, false);
        }

        private void UpdateExpertItems()
        {
            // The reference weighting is offered in expert mode only.
            int selected = weightingBox.SelectedIndex;
            Silently(() =>
            {
                weightingBox.Items.Clear();
                weightingBox.Items.AddRange(expertMode ? WeightingNames : WeightingNames.Take(2).ToArray());
                weightingBox.SelectedIndex = Clamp(selected, weightingBox.Items.Count);
            });
        }

        private void OnChanged(bool display, bool range)
        {
            if (updating)
            {
                return;
            }
            pkif?.Invoke(this, EventArgs.Empty);
            if (display)
            {
                pkig?.Invoke(this, EventArgs.Empty);
            }
            if (range)
            {
                pkih?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets controls from code without raising the change events.
        /// </summary>
        private void Silently(Action change)
        {
            bool wasUpdating = updating;
            updating = true;
            try
            {
                change();
            }
            finally
            {
                updating = wasUpdating;
            }
        }

        private static int Clamp(int index, int count)
        {
            return count == 0 ? -1 : Math.Max(0, Math.Min(count - 1, index));
        }

        /// <summary>
        /// A frequency of the list: from 1 kHz up in kHz, below 30 Hz (where whole hertz would
        /// repeat) with a decimal, so that no two entries read the same.
        /// </summary>
        private static string FormatFrequency(double frequency)
        {
            return frequency >= 1000
                ? (frequency / 1000).ToString("0.##", CultureInfo.CurrentCulture) + " kHz"
                : frequency.ToString(frequency < 30 ? "0.0" : "0", CultureInfo.CurrentCulture) + " Hz";
        }
    }
}
