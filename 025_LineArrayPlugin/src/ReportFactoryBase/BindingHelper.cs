using System;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>
    /// Hands a text box's text to a setter once the user is done with it: when the box validates
    /// (it loses the focus) or when Enter is pressed in it.
    /// </summary>
    internal static class BindingHelper
    {
        public static void BindOnValidating(TextBox textBox, Action<string> setter)
        {
            textBox.Validating += (sender, e) => setter(textBox.Text);
        }

        public static void BindOnEnter(TextBox textBox, Action<string> setter)
        {
            textBox.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    setter(textBox.Text);
                }
            };
        }
    }
}
