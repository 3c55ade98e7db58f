using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>Makes the confirm/abort frame a settings editor is shown in (a new one each call).</summary>
    internal class ActionControlFactory : Geometry.ControlProvider
    {
        public Geometry.ActionControl CreateActionControl()
        {
            return new ActionControlDialog();
        }
    }

    /// <summary>
    /// A modal dialog around a settings editor: the main control above, the option control (when
    /// set) below it, and OK / Cancel. OK raises Confirmed, Cancel or closing the window by the
    /// user raises Aborted; Show returns once the dialog is closed.
    /// </summary>
    internal class ActionControlDialog : Form, Geometry.ActionControl
    {
        private readonly Panel mainArea = new Panel { Dock = DockStyle.Fill, AutoSize = true };
        private readonly Panel optionArea = new Panel { Dock = DockStyle.Bottom, AutoSize = true, Visible = false };
        private bool closing;

        public ActionControlDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(6);
            var ok = new Button { Text = "OK", AutoSize = true };
            var cancel = new Button { Text = "Cancel", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(mainArea);
            Controls.Add(optionArea);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            MinimumSize = new Size(240, 0);
            ok.Click += (sender, e) => Confirmed?.Invoke();
            cancel.Click += (sender, e) => Aborted?.Invoke();
            FormClosing += OnFormClosing;
        }

        public event Action Confirmed;

        public event Action Aborted;

        public void SetMainControl(object control)
        {
            LineArrayPlugin.SearchDialogView.Show(mainArea, control);
        }

        public void SetOptionControl(object control)
        {
            LineArrayPlugin.SearchDialogView.Show(optionArea, control);
            optionArea.Visible = true;
        }

        public new void Show()
        {
            ShowDialog();
        }

        /// <summary>Closes the dialog; while the user's own closing runs, that closing goes on.</summary>
        public new void Close()
        {
            if (closing)
            {
                return;
            }
            closing = true;
            base.Close();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closed by the user (not through Close): the edit is abandoned.
            if (!closing)
            {
                closing = true;
                Aborted?.Invoke();
            }
        }
    }
}
