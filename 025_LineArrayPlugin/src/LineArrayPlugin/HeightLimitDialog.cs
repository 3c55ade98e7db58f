/*
 * A modal WinForms dialog that shows a LimitRange in three check boxes and two numeric fields.
 * Setting Limit fills the controls, and getting Limit builds a new LimitRange from their current
 * state. The OK and Cancel buttons carry DialogResults, which close the form when it is shown
 * modally. Each numeric field is enabled only while its check box is ticked but keeps its value
 * either way.
 */
using System;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// Edits a source's height limits (Limit): whether they are checked, and the upper and lower
    /// limit in metres, each with its own switch. Limit hands back what the fields show.
    /// </summary>
    internal class HeightLimitDialog : Form
    {
        private readonly CheckBox active = new CheckBox { Text = "Check height limits", AutoSize = true };
        private readonly CheckBox upperEnabled = new CheckBox { Text = "Upper limit (m)", AutoSize = true };
        private readonly CheckBox lowerEnabled = new CheckBox { Text = "Lower limit (m)", AutoSize = true };
        /// <summary>
        /// The fields accept -1000 to 1000 with two decimals in 0.1 steps; the Limit setter clamps
        /// into this range.
        /// </summary>
        private readonly NumericUpDown upper = new NumericUpDown { DecimalPlaces = 2, Minimum = -1000, Maximum = 1000, Increment = 0.1m, Width = 90 };
        private readonly NumericUpDown lower = new NumericUpDown { DecimalPlaces = 2, Minimum = -1000, Maximum = 1000, Increment = 0.1m, Width = 90 };

        public HeightLimitDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
            AcceptButton = ok;
            CancelButton = cancel;

            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(active, 0, 0);
            layout.SetColumnSpan(active, 2);
            layout.Controls.Add(upperEnabled, 0, 1);
            layout.Controls.Add(upper, 1, 1);
            layout.Controls.Add(lowerEnabled, 0, 2);
            layout.Controls.Add(lower, 1, 2);
            layout.Controls.Add(ok, 0, 3);
            layout.Controls.Add(cancel, 1, 3);
            Controls.Add(layout);

            upperEnabled.CheckedChanged += (sender, e) => upper.Enabled = upperEnabled.Checked;
            lowerEnabled.CheckedChanged += (sender, e) => lower.Enabled = lowerEnabled.Checked;
            // A default LimitRange fills the controls before any caller sets one.
            Limit = new LimitRange();
        }

        public LimitRange Limit
        {
            get
            {
                // A new object on each read, so changing the returned LimitRange does not touch
                // the dialog. Disabled limits still carry their field values.
                var limit = new LimitRange();
                limit.IsActive = active.Checked;
                limit.UpperLimitEnabled = upperEnabled.Checked;
                limit.LowerLimitEnabled = lowerEnabled.Checked;
                limit.UpperLimit = (double)upper.Value;
                limit.LowerLimit = (double)lower.Value;
                return limit;
            }
            set
            {
                active.Checked = value.IsActive;
                upperEnabled.Checked = value.UpperLimitEnabled;
                lowerEnabled.Checked = value.LowerLimitEnabled;
                // NumericUpDown throws on a Value outside Minimum..Maximum, so values are clamped
                // first: 1500 m shows as 1000.
                upper.Value = Clamp(value.UpperLimit, upper);
                lower.Value = Clamp(value.LowerLimit, lower);
                // Set directly because CheckedChanged does not fire when a check box's state is
                // unchanged.
                upper.Enabled = upperEnabled.Checked;
                lower.Enabled = lowerEnabled.Checked;
            }
        }

        private static decimal Clamp(double value, NumericUpDown field)
        {
            // The decimal cast throws OverflowException for NaN or values beyond decimal's range.
            return Math.Max(field.Minimum, Math.Min(field.Maximum, (decimal)value));
        }
    }
}
