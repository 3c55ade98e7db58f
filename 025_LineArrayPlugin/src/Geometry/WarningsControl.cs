using System.Collections.Generic;
using System.Windows.Forms;

namespace Geometry
{
    /// <summary>
    /// The messages list of a project or a source: one row per entry, its kind and its text;
    /// setting Entries replaces the rows.
    /// </summary>
    internal class WarningsControl : UserControl
    {
        private readonly ListView list = new ListView
        {
            View = View.Details,
            FullRowSelect = true,
            HeaderStyle = ColumnHeaderStyle.None,
            Dock = DockStyle.Fill,
        };

        private IList<WarningItem> entries = new List<WarningItem>();

        public WarningsControl()
        {
            list.Columns.Add("Kind", 80);
            list.Columns.Add("Message", 400);
            Controls.Add(list);
        }

        /// <summary>The control to place (this one).</summary>
        public Control Control => this;

        public IList<WarningItem> Entries
        {
            get { return entries; }
            set
            {
                entries = value ?? new List<WarningItem>();
                list.BeginUpdate();
                list.Items.Clear();
                foreach (var entry in entries)
                    list.Items.Add(new ListViewItem(new[] { entry.Kind.ToString(), entry.Text }));
                list.EndUpdate();
            }
        }
    }

    /// <summary>A box of a sub-array as its editor lists it: its number, size and place.</summary>
    internal interface BoxItem
    {
        int Index { get; }

        Point3D Size { get; }

        double Left { get; }

        double Top { get; }
    }
}
