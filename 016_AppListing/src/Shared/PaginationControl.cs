using System;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Page number box and page count. SetItemsPerPage takes the number of pages (what
    /// IPageSettings.ItemsPerPage holds); PageSelected gives the 1-based page chosen.
    /// </summary>
    public class PaginationControl
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
        private readonly NumericUpDown pageBox = new NumericUpDown { Minimum = 1, Maximum = 1, Value = 1 };
        private readonly Label pageCountLabel = new Label { AutoSize = true, Text = "/ 1" };

        public PaginationControl()
        {
            panel.Controls.Add(pageBox);
            panel.Controls.Add(pageCountLabel);
            pageBox.ValueChanged += (sender, e) => EventRaiser.Raise(PageSelected, CurrentPage);
        }

        public object Element => panel;

        public int CurrentPage
        {
            get => (int)pageBox.Value;
            set => pageBox.Value = value;
        }

        public event Action<int> PageSelected;

        public void SetItemsPerPage(int pageCount)
        {
            pageBox.Maximum = pageCount;
            pageCountLabel.Text = "/ " + pageCount;
        }
    }
}
