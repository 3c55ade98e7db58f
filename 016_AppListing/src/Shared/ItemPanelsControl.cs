using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SearchPanels;

namespace Shared
{
    /// <summary>
    /// A panel of one item; the item's panel controller fills it.
    /// </summary>
    public class ItemPanel : Panel
    {
    }

    /// <summary>
    /// The area that shows one page of item panels top-down, or a message when the local server
    /// failed.
    /// </summary>
    public class PanelsControl
    {
        private readonly FlowLayoutPanel panels = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly Label faultLabel = new Label { Dock = DockStyle.Fill, Visible = false, Text = "The local server is not available." };

        protected PanelsControl()
        {
            Root = new Panel { Dock = DockStyle.Fill };
            Root.Controls.Add(panels);
            Root.Controls.Add(faultLabel);
        }

        protected Panel Root { get; }

        public object Element => Root;

        /// <summary>
        /// The old panels are disposed; the new ones show in the given order.
        /// </summary>
        public void SetPanels(IEnumerable<ItemPanel> itemPanels)
        {
            panels.DisposeChildren();
            panels.Controls.AddRange(itemPanels.ToArray<Control>());
            faultLabel.Visible = false;
            panels.Visible = true;
        }

        public void ShowFaultedState()
        {
            panels.DisposeChildren();
            panels.Visible = false;
            faultLabel.Visible = true;
        }
    }

    /// <summary>
    /// The item panels with the names of the item properties above them, and the pagination view
    /// and a page size box below; PageSizeSelected gives the size chosen.
    /// </summary>
    public class ItemPanelsControl : PanelsControl
    {
        private readonly Label propertiesLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 30 };
        private readonly NumericUpDown pageSizeBox = new NumericUpDown { Dock = DockStyle.Right, Minimum = 1, Value = 4 };

        public ItemPanelsControl()
        {
            bottom.Controls.Add(pageSizeBox);
            Root.Controls.Add(propertiesLabel);
            Root.Controls.Add(bottom);
            pageSizeBox.ValueChanged += (sender, e) => EventRaiser.Raise(PageSizeSelected, (int)pageSizeBox.Value);
        }

        public event Action<int> PageSizeSelected;

        public void SetItemProperties(IEnumerable<string> properties)
        {
            propertiesLabel.Text = string.Join(", ", properties);
        }

        public void SetPaginationView(object paginationView)
        {
            var control = (Control)paginationView;
            control.Dock = DockStyle.Left;
            bottom.Controls.Add(control);
        }
    }
}
