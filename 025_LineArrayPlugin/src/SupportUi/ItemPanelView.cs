/*
 * Shows one result item as a bordered, auto-sized panel: a bold title, a details line, a wrapped
 * description and three buttons stacked from top to bottom. Each setter stores its text with null
 * turned into empty and rebuilds the details line from all stored parts, so the setters can be
 * called in any order. Button clicks and a double-click on the panel become AddRequested,
 * RemoveRequested and OpenRequested. SetActive swaps the colours and which of Add and Remove can
 * be pressed. The exported factory makes a new panel on each call.
 */
namespace SupportUi
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// The panel of one database item: its name, maker, version, short id, description, the
    /// external library version and the plug-ins it brings, with Add, Remove and Open buttons.
    /// An active (selected) panel is highlighted.
    /// </summary>
    public class ItemPanelView : Shared.ItemPanel, IItemPanelView
    {
        private readonly Label title = new Label { AutoSize = true, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
        private readonly Label details = new Label { AutoSize = true };
        /// <summary>
        /// The width is capped at 360 with no height cap, so a long description wraps onto more
        /// lines instead of widening the panel.
        /// </summary>
        private readonly Label description = new Label { AutoSize = true, MaximumSize = new Size(360, 0) };
        private readonly Button addButton = new Button { Text = "+", Width = 28 };
        private readonly Button removeButton = new Button { Text = "-", Width = 28 };
        private readonly Button openButton = new Button { Text = "...", Width = 28 };
        /// <summary>
        /// The details line is built from these parts, kept separately so any one setter can
        /// rebuild the whole line.
        /// </summary>
        private string manufacturer = string.Empty;
        private string version = string.Empty;
        private string shortId = string.Empty;
        private string dllVersion = string.Empty;
        private string plugins = string.Empty;

        public ItemPanelView()
        {
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { addButton, removeButton, openButton });
            layout.Controls.AddRange(new Control[] { title, details, description, buttons });
            Controls.Add(layout);
            AutoSize = true;
            BorderStyle = BorderStyle.FixedSingle;
            addButton.Click += (sender, e) => EventHelper.Raise(AddRequested);
            removeButton.Click += (sender, e) => EventHelper.Raise(RemoveRequested);
            openButton.Click += (sender, e) => EventHelper.Raise(OpenRequested);
            // A double-click on the panel opens the item, just like the ... button.
            DoubleClick += (sender, e) => EventHelper.Raise(OpenRequested);
        }

        public event Action AddRequested;

        public event Action RemoveRequested;

        public event Action OpenRequested;

        public void SetDescription(string text)
        {
            description.Text = text ?? string.Empty;
        }

        public void SetManufacturer(string text)
        {
            manufacturer = text ?? string.Empty;
            UpdateDetails();
        }

        public void SetDisplayName(string text)
        {
            title.Text = text ?? string.Empty;
        }

        public void SetVersion(string text)
        {
            version = text ?? string.Empty;
            UpdateDetails();
        }

        public void SetShortId(string text)
        {
            shortId = text ?? string.Empty;
            UpdateDetails();
        }

        public void SetExternalDllVersion(string text)
        {
            dllVersion = text ?? string.Empty;
            UpdateDetails();
        }

        public void SetPluginInfos(IEnumerable<IPluginInfo> pluginInfos)
        {
            // Each plug-in shows as its name then version, joined with commas; for example, two
            // plug-ins give "A 1, B 2". Null gives an empty text, which leaves the part out.
            plugins = string.Join(", ", (pluginInfos ?? Enumerable.Empty<IPluginInfo>()).Select(info => info.Name + " " + info.Version));
            UpdateDetails();
        }

        public void SetActive(bool active)
        {
            BackColor = active ? SystemColors.Highlight : SystemColors.Control;
            ForeColor = active ? SystemColors.HighlightText : SystemColors.ControlText;
            // Add works only on an inactive panel and Remove only on an active one; Open stays
            // enabled in both states.
            addButton.Enabled = !active;
            removeButton.Enabled = active;
        }

        private void UpdateDetails()
        {
            // Empty parts are dropped, and so is the "[]" an empty short id would leave. For
            // example, maker "X", no version, id "7" and DLL "2" give "X  [7]  DLL 2".
            var parts = new List<string> { manufacturer, version, "[" + shortId + "]" };
            if (dllVersion.Length > 0)
            {
                parts.Add("DLL " + dllVersion);
            }
            if (plugins.Length > 0)
            {
                parts.Add(plugins);
            }
            details.Text = string.Join("  ", parts.Where(part => part.Length > 0 && part != "[]"));
        }
    }

    [Export(typeof(IItemPanelViewFactory))]
    public class ItemPanelViewFactory : IItemPanelViewFactory
    {
        public IItemPanelView CreateView()
        {
            return new ItemPanelView();
        }
    }
}
