/*
 * A search panel made of a free-text box, a multi-select prefilter list and an area that hosts
 * result views supplied by the caller. Each edit of the text raises SearchRequested, while the
 * SearchText setter changes the text without raising it. SetSelectedItems brings the prefilter
 * list in line with a new item set, which always includes a bracketed no-prefilter entry built
 * from the texts' Key, and then widens the control. Changing the list selection raises
 * SelectionChanged with the chosen strings, or with every entry when the no-prefilter entry is
 * among them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Sync.UI.WinForms.Properties;
using sui;

namespace SearchPanels
{
    public class ItemSearchPanel : UserControl, ISearchPanel, ISelfProvider, ISelectionSource
    {
        /// <summary>
        /// Smallest amount, in pixels, that each width update adds to the control.
        /// </summary>
        private const int DELTA_WIDTH = 80;
        /// <summary>
        /// Bracketed Key text used as the list's no-prefilter entry; it is set after the first
        /// width update in the constructor, so that call cannot use it.
        /// </summary>
        private readonly string _noPreFilterString;
        private Action<IEnumerable<string>> _filtersChanged;
        private Action _searchRequest;
        private Panel _results;
        private Label _labelSearch;
        private Label _labelItems;
        private Panel _searchSidePanel;
        private Panel _sidePanelPrefilter;
        private ListBox _listBoxPrefilter;
        private Label _labelPrefilterTop;
        private TextBox _textBoxSearchString;
        private IContainer components = null;

        public ItemSearchPanel(ItemSearchTexts texts)
        {
            _InitializeComponent();
            // Sizes the control by comparing the designer's first list entry and the panel text
            // with the strings that will replace them.
            _UpdateWidth(new[] { _listBoxPrefilter.Items.Cast<string>().First(), _sidePanelPrefilter.Text }, new[] { string.Format("[{0}]", texts.Key), texts.PrefilterLabelText });
            _noPreFilterString = string.Format("[{0}]", texts.Key);
            _labelItems.Text = texts.ItemsLabelText;
            _labelPrefilterTop.Text = texts.PrefilterLabelText;
            _labelSearch.Text = texts.SearchLabelText;

            _textBoxSearchString.TextChanged += _TextBoxSearchStringTextChanged;
        }

        public string SearchText
        {
            get { return _textBoxSearchString.Text; }
            set
            {
                // The handler is unhooked while the text is set so that setting it from code does
                // not raise SearchRequested; null becomes an empty string.
                _textBoxSearchString.TextChanged -= _TextBoxSearchStringTextChanged;
                _textBoxSearchString.Text = value ?? string.Empty;
                _textBoxSearchString.TextChanged += _TextBoxSearchStringTextChanged;
            }
        }

        object ISelfProvider.Self => this;
        object ISelectionSource.Self => this;

        public event Action<IEnumerable<string>> SelectionChanged
        {
            add { _filtersChanged = (Action<IEnumerable<string>>) Delegate.Combine(_filtersChanged, value); }
            remove { _filtersChanged = (Action<IEnumerable<string>>) Delegate.Remove(_filtersChanged, value); }
        }

        public event Action SearchRequested
        {
            add { _searchRequest = (Action) Delegate.Combine(_searchRequest, value); }
            remove { _searchRequest = (Action) Delegate.Remove(_searchRequest, value); }
        }


        public void AddResultView(object view)
        {
            var control = view as Control;
            control.Dock = DockStyle.Fill;
            _results.Controls.Add(control);
        }

        public void SetSelectedItems(IEnumerable<string> items)
        {
            // Union puts the no-prefilter entry first and drops duplicates, so ["A","A"] becomes
            // [noPrefilter, "A"].
            var newSettings = new[] { _noPreFilterString }.Union(items);
            var newSettingsArray = newSettings.ToArray();
            var oldSettingsArray = _listBoxPrefilter.Items.Cast<string>().ToArray();
            _UpdateSearchSettingsOptions(oldSettingsArray, newSettingsArray);
        }

        private void _TextBoxSearchStringTextChanged(object sender, EventArgs e) => EventRaiser.Raise(_searchRequest);

        private void _UpdateSearchSettingsOptions(string[] oldItems, string[] newItems)
        {
            // This is the only place the list's SelectedIndexChanged is hooked, so selections are
            // reported only after the first SetSelectedItems call. Unhooking first keeps the add
            // and remove calls below from reporting changes, and keeps a single subscription.
            _listBoxPrefilter.SelectedIndexChanged -= _SelectionChanged;
            // Only the difference is applied: entries missing from the new set are removed, and
            // new ones are added. Entries in both sets stay, along with their selection. The list
            // is sorted, so where added entries end up depends on sort order, not on the order
            // given.
            foreach (string item in oldItems.Except(newItems).ToArray())
                _listBoxPrefilter.Items.Remove(item);
            foreach (string item in newItems.Except(oldItems).ToArray())
                _listBoxPrefilter.Items.Add(item);
            _UpdateWidth(oldItems, newItems);
            _listBoxPrefilter.SelectedIndexChanged += _SelectionChanged;
        }

        private void _UpdateWidth(string[] oldItems, string[] newItems)
        {
            using (Graphics graphics = CreateGraphics())
            {
                double _GetWidth(string text) => Math.Ceiling((double)graphics.MeasureString(text, Font).Width);
                // Widths are measured in the control's font and rounded up; an empty array counts
                // as width 0.
                int oldWidth = oldItems.Length != 0 ? (int)oldItems.Select(_GetWidth).Max() : 0;
                int newWidth = newItems.Length != 0 ? (int)newItems.Select(_GetWidth).Max() : 0;
                int difference = newWidth - oldWidth;
                // Width grows by the measured growth or by DELTA_WIDTH, whichever is larger: a
                // growth of 30 adds 80, a growth of 120 adds 120, and a shrink still adds 80.
                Width = Width + (difference >= DELTA_WIDTH ? difference : DELTA_WIDTH);
            }
        }

        private void _SelectionChanged(object sender, EventArgs e)
        {
            var selection = new List<string>();
            // With entries [noPrefilter, "A", "B"], selecting noPrefilter and "A" reports all
            // three entries. Selecting only "A" reports just "A".
            if (_listBoxPrefilter.SelectedItems.Contains(_noPreFilterString))
                selection.AddRange(_listBoxPrefilter.Items.Cast<object>().Select(item => item.ToString()));
            else
                selection.AddRange(_listBoxPrefilter.SelectedItems.Cast<object>().Select(item => item.ToString()));

            _filtersChanged?.Invoke(selection);
        }

        protected override void Dispose(bool disposing)
        {
            // components holds only non-control components; the child controls are disposed by the
            // base Control.Dispose.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void _InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ItemSearchPanel));
            _results = new Panel();
            _labelSearch = new Label();
            _labelItems = new Label();
            _searchSidePanel = new Panel();
            _textBoxSearchString = new TextBox();
            _sidePanelPrefilter = new Panel();
            _listBoxPrefilter = new ListBox();
            _labelPrefilterTop = new Label();
            _searchSidePanel.SuspendLayout();
            _sidePanelPrefilter.SuspendLayout();
            SuspendLayout();
            // 
            // _results
            // 
            resources.ApplyResources(_results, "_results");
            _results.Name = "_results";
            // 
            // _labelSearch
            // 
            resources.ApplyResources(_labelSearch, "_labelSearch");
            _labelSearch.Name = "_labelSearch";
            // 
            // _labelItems
            // 
            resources.ApplyResources(_labelItems, "_labelItems");
            _labelItems.Name = "_labelItems";
            // 
            // _searchSidePanel
            // 
            resources.ApplyResources(_searchSidePanel, "_searchSidePanel");
            _searchSidePanel.Controls.Add(_textBoxSearchString);
            _searchSidePanel.Controls.Add(_results);
            _searchSidePanel.Controls.Add(_labelItems);
            _searchSidePanel.Controls.Add(_labelSearch);
            _searchSidePanel.Name = "_searchSidePanel";
            // 
            // _searchBox
            // 
            resources.ApplyResources(_textBoxSearchString, "_searchBox");
            _textBoxSearchString.Name = "_searchBox";
            // 
            // _sidePanelPrefilter
            // 
            resources.ApplyResources(_sidePanelPrefilter, "_sidePanelPrefilter");
            _sidePanelPrefilter.BackColor = SystemColors.Control;
            _sidePanelPrefilter.Controls.Add(_listBoxPrefilter);
            _sidePanelPrefilter.Controls.Add(_labelPrefilterTop);
            _sidePanelPrefilter.Name = "_sidePanelPrefilter";
            // 
            // _listBoxPrefilter
            // 
            resources.ApplyResources(_listBoxPrefilter, "_listBoxPrefilter");
            _listBoxPrefilter.FormattingEnabled = true;
            _listBoxPrefilter.Items.AddRange(new object[] { resources.GetString("_listBoxPrefilter.Items") });
            _listBoxPrefilter.Name = "_listBoxPrefilter";
            _listBoxPrefilter.SelectionMode = SelectionMode.MultiExtended;
            _listBoxPrefilter.Sorted = true;
            // 
            // _labelPrefilterTop
            // 
            resources.ApplyResources(_labelPrefilterTop, "_labelPrefilterTop");
            _labelPrefilterTop.Name = "_labelPrefilterTop";
            // 
            // ItemSearchPanelView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = SystemColors.Control;
            Controls.Add(_sidePanelPrefilter);
            Controls.Add(_searchSidePanel);
            DoubleBuffered = true;
            MaximumSize = new Size(600, 599);
            MinimumSize = new Size(600, 599);
            Name = "ItemSearchPanelView";
            _searchSidePanel.ResumeLayout(false);
            _searchSidePanel.PerformLayout();
            _sidePanelPrefilter.ResumeLayout(false);
            _sidePanelPrefilter.PerformLayout();
            ResumeLayout(false);
        }
    }
}
