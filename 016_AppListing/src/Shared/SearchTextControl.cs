using System;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// The search text box; TextChanged is raised only when the text really changes.
    /// </summary>
    public class SearchTextControl
    {
        private readonly TextBox textBox = new TextBox();

        public SearchTextControl()
        {
            textBox.TextChanged += (sender, e) => EventRaiser.Raise(TextChanged);
        }

        public object Element => textBox;

        public string Text
        {
            get => textBox.Text;
            set => textBox.Text = value;
        }

        public event Action TextChanged;
    }
}
