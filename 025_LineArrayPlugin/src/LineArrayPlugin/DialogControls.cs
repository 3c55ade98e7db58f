using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// What the small settings dialogs share: the OK and Cancel buttons at the bottom (OK runs
    /// the dialog's apply first), and a number box's value kept within its range.
    /// </summary>
    internal static class DialogControls
    {
        /// <summary>
        /// Adds the body and the OK/Cancel row to the form; returns the OK button.
        /// </summary>
        public static Button AddOkCancel(Form form, Control body, Action apply)
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.Click += (sender, e) => apply();
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.Controls.Add(body);
            form.Controls.Add(buttons);
            return ok;
        }

        /// <summary>
        /// The value within the box's range; NaN gives the minimum.
        /// </summary>
        public static decimal Clamp(NumericUpDown box, double value)
        {
            return double.IsNaN(value) ? box.Minimum : (decimal)Math.Max((double)box.Minimum, Math.Min((double)box.Maximum, value));
        }
    }
}
