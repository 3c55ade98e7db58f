/*
 * A passive view that a controller drives. The controller hands in the search, manufacturer and
 * result views, which are hosted in three panels arranged by SearchDialogView.CreateLayout. It
 * listens to the three request events and switches export and remove on and off. The view holds no
 * data of its own; the factory builds a new one, with new controls, for each dialog.
 */
using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The content of the manage-system-definitions dialog: it places the search box, the
    /// manufacturer filter and the result list it is given, and offers "export" and "remove" for
    /// the selected items (enabled by the controller) and "close".
    /// </summary>
    internal class ManageSystemDefinitionsView : BRASATRA.Focus.GUI.Interfaces.IManageSystemDefinitionsView
    {
        private readonly TableLayoutPanel layout;
        private readonly Panel searchArea = new Panel { Dock = DockStyle.Fill, Height = 28 };
        private readonly Panel manufacturerArea = new Panel { Dock = DockStyle.Fill, Width = 200 };
        private readonly Panel resultArea = new Panel { Dock = DockStyle.Fill };
        /// <summary>
        /// Both action buttons start disabled, so nothing can be exported or removed until the
        /// matching Enable method is called.
        /// </summary>
        private readonly Button export = new Button { Text = "Export", AutoSize = true, Enabled = false };
        private readonly Button remove = new Button { Text = "Remove", AutoSize = true, Enabled = false };
        private readonly Button close = new Button { Text = "Close", AutoSize = true };

        public ManageSystemDefinitionsView()
        {
            // The flow runs right to left and close, remove, export are added in that order, so
            // Close sits at the far right with Remove and Export to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(close);
            buttons.Controls.Add(remove);
            buttons.Controls.Add(export);
            // The three area panels stay fields, so the Show methods can fill them after the
            // layout is built.
            layout = SearchDialogView.CreateLayout(searchArea, manufacturerArea, resultArea, null, buttons);

            // Each lambda reads the event field at click time, so handlers subscribed after
            // construction are still reached.
            export.Click += (sender, e) => EventHelper.Raise(ExportSelectedItemRequested);
            remove.Click += (sender, e) => EventHelper.Raise(RemoveSelectedItemsRequested);
            close.Click += (sender, e) => EventHelper.Raise(CloseViewRequested);
        }

        /// <summary>
        /// The host places this layout panel; it is the same object on every read.
        /// </summary>
        public object View => layout;

        public event Action RemoveSelectedItemsRequested;

        public event Action ExportSelectedItemRequested;

        public event Action CloseViewRequested;

        public void ShowSearchTermFilterView(object view)
        {
            // Every call fills the same panel; what Show does with earlier content is up to
            // SearchDialogView.Show.
            SearchDialogView.Show(searchArea, view);
        }

        public void ShowManufacturerFilterView(object view)
        {
            SearchDialogView.Show(manufacturerArea, view);
        }

        public void ShowQueryResultsView(object view)
        {
            SearchDialogView.Show(resultArea, view);
        }

        /// <summary>
        /// The Enable and Disable methods only set Enabled, so calling one twice changes nothing.
        /// </summary>
        public void EnableRemovalOfSelectedItems()
        {
            remove.Enabled = true;
        }

        public void DisableRemovalOfSelectedItems()
        {
            remove.Enabled = false;
        }

        public void EnableExportOfSelectedItems()
        {
            export.Enabled = true;
        }

        public void DisableExportOfSelectedItems()
        {
            export.Enabled = false;
        }
    }

    /// <summary>Makes the manage-system-definitions dialog's content (a new one each call).</summary>
    internal class ManageSystemDefinitionsViewFactory : Geometry.IManageSystemDefinitionsViewFactory
    {
        public BRASATRA.Focus.GUI.Interfaces.IManageSystemDefinitionsView CreateView()
        {
            // No instance is shared: each dialog gets its own buttons and panels.
            return new ManageSystemDefinitionsView();
        }
    }
}
