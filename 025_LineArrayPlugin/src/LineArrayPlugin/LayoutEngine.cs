/*
 * A modal dialog with two text fields pre-filled with the current origin. OK parses both fields in
 * the current culture. Only when both parse does it call ConversionMath.SetOrigin and close with
 * DialogResult.OK. Otherwise it focuses the first field that failed and stays open. Cancel closes
 * through the button's own DialogResult and moves nothing.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The move-origin dialog: shows where the displayed coordinates' origin lies (in the
    /// project's metres) and, on OK, moves it there (ConversionMath.SetOrigin). Text that is no
    /// number keeps the dialog open.
    /// </summary>
    internal class LayoutEngine : Form
    {
        private readonly TextBox xBox = new TextBox { Width = 100 };
        private readonly TextBox yBox = new TextBox { Width = 100 };

        public LayoutEngine(double x, double y)
        {
            Text = "Move Origin";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(240, 110);
            // "0.###" shows at most three decimals, so 1.23456 appears as 1.235, and pressing OK
            // sets that rounded value. Formatting and parsing both use the current culture, so the
            // decimal separator matches both ways.
            xBox.Text = x.ToString("0.###", CultureInfo.CurrentCulture);
            yBox.Text = y.ToString("0.###", CultureInfo.CurrentCulture);

            TableLayoutPanel fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            fields.Controls.Add(new Label { Text = "X [m]", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            fields.Controls.Add(xBox, 1, 0);
            fields.Controls.Add(new Label { Text = "Y [m]", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            fields.Controls.Add(yBox, 1, 1);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // OK gets no DialogResult of its own, so clicking it does not close the form; only
            // OnOkClick closes it, once both values parse.
            Button ok = new Button { Text = "OK" };
            ok.Click += OnOkClick;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(fields);
            Controls.Add(buttons);
            // Enter runs OK, with its checks, and Escape runs Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            double x;
            double y;
            // NumberStyles.Float accepts surrounding white space, a sign, a decimal point and an
            // exponent, but no thousands separators. X is checked first, so when both fields are
            // bad the focus goes to xBox.
            if (!double.TryParse(xBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out x))
            {
                xBox.Focus();
                return;
            }
            if (!double.TryParse(yBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out y))
            {
                yBox.Focus();
                return;
            }
            // The origin is moved before DialogResult is set, so by the time the caller sees OK
            // the move has already happened.
            ConversionMath.SetOrigin(x, y);
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }
    }
}
