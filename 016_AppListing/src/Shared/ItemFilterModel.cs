using System;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// A check box standing for one group of flags; FlagFilterSync keeps it in step with the flag
    /// set.
    /// </summary>
    public class ItemFilterModel
    {
        private readonly CheckBox checkBox;

        public ItemFilterModel(string text)
        {
            checkBox = new CheckBox { Text = text, AutoSize = true };
            checkBox.CheckedChanged += (sender, e) => EventRaiser.Raise(CheckedChanged);
        }

        public object View => checkBox;

        public bool IsChecked
        {
            get => checkBox.Checked;
            set => checkBox.Checked = value;
        }

        public event Action CheckedChanged;
    }
}
