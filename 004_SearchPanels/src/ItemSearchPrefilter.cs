/*
 * A stand-alone multi-select list of prefilter values that always keeps a bracketed no-prefilter
 * entry at the top. SetItems replaces the entries, keeps the selection of values that are still
 * present and does not report the change. A selection made by the user raises SelectionChanged
 * with the selected values, or with every entry when the no-prefilter entry is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Sync.UI.WinForms.Properties;
using sui;

namespace SearchPanels
{
    public class ItemSearchPrefilter : UserControl, ISelectionSource
    {
        private readonly string _noPrefilterString;
        private Action<IEnumerable<string>> _filtersUpdated;
        private ListBox _manufacturerList;
        private IContainer components = null;

        public ItemSearchPrefilter()
        {
            _InitializeComponent();
            _noPrefilterString = string.Format("[{0}]", Resources.otvo);
            _manufacturerList.Items.Add(_noPrefilterString);
            // Hooked here at once, unlike SetItems, which unhooks the handler for the length of
            // its rebuild.
            _manufacturerList.SelectedIndexChanged += _SelectionChanged;
        }

        public object Self => this;

        public event Action<IEnumerable<string>> SelectionChanged
        {
            add { _filtersUpdated = (Action<IEnumerable<string>>) Delegate.Combine(_filtersUpdated, value); }
            remove { _filtersUpdated = (Action<IEnumerable<string>>) Delegate.Remove(_filtersUpdated, value); }
        }

        public void SetItems(IEnumerable<string> items)
        {
            // The handler is detached while the list is cleared and refilled, so clearing and
            // reselecting in code raise no SelectionChanged.
            _manufacturerList.SelectedIndexChanged -= _SelectionChanged;
            _UpdateManufacturerList(items.ToList());
            _manufacturerList.SelectedIndexChanged += _SelectionChanged;
        }

        private void _UpdateManufacturerList(IList<string> items)
        {
            // This changes the caller's list, which is a copy made by SetItems with ToList.
            items.Insert(0, _noPrefilterString);
            // ToList captures the current selection before Clear empties it. The Where and Select
            // run lazily in the loop below, against that copy and the new list. With "B" selected
            // and new items [noPrefilter, "A", "B"], index 2 is selected again. A value that
            // appears twice is reselected only at its first index.
            IEnumerable<int> selectedIndices =
                _manufacturerList.SelectedItems.Cast<string>().ToList().Where(item => items.Contains(item))
                    .Select(items.IndexOf);
            _manufacturerList.Items.Clear();
            foreach (string item in items)
                _manufacturerList.Items.Add(item);

            foreach (int index in selectedIndices)
                _manufacturerList.SelectedIndices.Add(index);
        }

        private void _SelectionChanged(object sender, EventArgs e)
        {
            var selection = new List<string>();
            // Picking the no-prefilter entry means every entry is reported, including that entry
            // itself.
            if (_manufacturerList.SelectedItems.Contains(_noPrefilterString))
                selection.AddRange(_manufacturerList.Items.Cast<string>());
            else
                selection.AddRange(_manufacturerList.SelectedItems.Cast<string>());

            EventRaiser.Raise<IEnumerable<string>>(_filtersUpdated, selection);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void _InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ItemSearchPrefilter));
            _manufacturerList = new ListBox();
            SuspendLayout();
            // 
            // ManufacturerList
            // 
            resources.ApplyResources(_manufacturerList, "ManufacturerList");
            _manufacturerList.FormattingEnabled = true;
            _manufacturerList.Name = "ManufacturerList";
            _manufacturerList.SelectionMode = SelectionMode.MultiExtended;
            // 
            // ItemSearchPrefilterView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(_manufacturerList);
            Name = "ItemSearchPrefilterView";
            ResumeLayout(false);
        }
    }
}
