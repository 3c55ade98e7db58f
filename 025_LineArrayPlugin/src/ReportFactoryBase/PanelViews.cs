using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>
    /// A view's toolbar (Geometry.ngfr): the items given (tool strip items), with a separator
    /// before each item position set by byhl.
    /// </summary>
    internal class ToolbarView : ToolStrip, Geometry.ngfr
    {
        private List<int> separatorPositions = new List<int>();

        public ToolbarView()
        {
            Dock = DockStyle.Top;
            GripStyle = ToolStripGripStyle.Hidden;
        }

        public void byhl(IEnumerable<int> separatorPositions)
        {
            this.separatorPositions = separatorPositions.ToList();
        }

        public void byhk(IEnumerable<object> items)
        {
            Items.Clear();
            int position = 0;
            foreach (ToolStripItem item in items)
            {
                if (separatorPositions.Contains(position))
                {
                    Items.Add(new ToolStripSeparator());
                }
                Items.Add(item);
                position++;
            }
        }

        public object byhm()
        {
            return this;
        }
    }

    /// <summary>
    /// The side view's panel (Geometry.ngev): the view fills it, the primary and secondary
    /// toolbars stand above it and the calculation progress bar below.
    /// </summary>
    internal class ChartPanel : Panel, Geometry.ngev
    {
        public void tayx(object view)
        {
            Add((Control)view, DockStyle.Fill);
        }

        public void tayy(object primaryToolbar)
        {
            Add((Control)primaryToolbar, DockStyle.Top);
        }

        public void tayz(object secondaryToolbar)
        {
            Add((Control)secondaryToolbar, DockStyle.Top);
        }

        public void taza(object progressBar)
        {
            Add((Control)progressBar, DockStyle.Bottom);
        }

        public object tazb()
        {
            return this;
        }

        private void Add(Control control, DockStyle dock)
        {
            control.Dock = dock;
            Controls.Add(control);
            // Docked controls are laid out from the back of the z-order: the filling view last.
            if (dock == DockStyle.Fill)
            {
                control.BringToFront();
            }
            else
            {
                control.SendToBack();
            }
        }
    }
}
