/*
 * Shows one line-array element as a row: its numbered name, a list of the speaker definitions of
 * its configuration, and one list per filter choice of that configuration. SetMode subscribes to
 * the configuration's ContentChanged event and rebuilds the row through ShowMode on each change. A
 * pick the user commits writes the item's Key or Name straight back to the configuration or
 * choice.
 */
using System.Linq;
using System.Windows.Forms;

namespace Geometry
{
    /// <summary>
    /// One element row of the line array editor's filter panel: the element's number and box type,
    /// the input configuration of its box, and one list per preset choice of that configuration
    /// (its filter). Picking an entry writes it to the element's speaker configuration.
    /// </summary>
    internal class ElementFilterView : FlowLayoutPanel, IElementView
    {
        private readonly Label name = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly ComboBox configurations = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true };
        private ISpeakerConfiguration mode;

        public ElementFilterView()
        {
            AutoSize = true;
            WrapContents = false;
            Controls.Add(name);
            Controls.Add(configurations);
            // Format makes the list show each item's Label instead of its ToString.
            configurations.Format += (sender, e) => e.Value = ((ISpeakerItem)e.ListItem).Label;
            // SelectionChangeCommitted fires only on picks by the user, so setting SelectedItem in
            // ShowMode does not write back to the configuration.
            configurations.SelectionChangeCommitted += (sender, e) => mode.SelectedDefinition = ((ISpeakerItem)configurations.SelectedItem).Key;
        }

        public void SetName(int index, string name)
        {
            // The index is zero-based and is shown one-based: index 0 with name "X" shows "1: X".
            this.name.Text = (index + 1) + ": " + name;
        }

        public void SetMode(ISpeakerConfiguration mode)
        {
            // Unsubscribing stops a configuration that has been replaced from still rebuilding
            // this row.
            if (this.mode != null)
                this.mode.ContentChanged -= OnContentChanged;
            this.mode = mode;
            mode.ContentChanged += OnContentChanged;
            ShowMode();
        }

        private void OnContentChanged(ContentChangeKind kind)
        {
            ShowMode();
        }

        private void ShowMode()
        {
            var speakers = mode.Speakers.ToArray();
            configurations.Items.Clear();
            configurations.Items.AddRange(speakers);
            // When no speaker's key equals SelectedDefinition, this selects null and the list
            // shows no selection.
            configurations.SelectedItem = speakers.FirstOrDefault(speaker => speaker.Key == mode.SelectedDefinition);
            // The first two controls are the name label and the definition list; the rest are the
            // previous filter lists. Disposing a control removes it from Controls, so the count
            // drops each pass and the loop ends.
            while (Controls.Count > 2)
                Controls[2].Dispose();
            foreach (FilterDefinitionSet choice in mode.Choices)
            {
                var filters = choice.Filters.ToArray();
                var list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FormattingEnabled = true };
                list.Format += (sender, e) => e.Value = ((FilterDefinition)e.ListItem).DisplayName;
                list.Items.AddRange(filters);
                list.SelectedItem = filters.FirstOrDefault(filter => filter.Name == choice.SelectedValue);
                // Each loop iteration captures its own choice and list, so each handler writes to
                // the choice it was built for.
                list.SelectionChangeCommitted += (sender, e) => choice.SelectedValue = ((FilterDefinition)list.SelectedItem).Name;
                Controls.Add(list);
            }
        }
    }
}
