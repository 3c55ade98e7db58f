using System;
using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The strip in the main window that names the loudspeaker system of the project (ulep, the
    /// first source's system); clicking it raises yfjn, which opens the about-system dialog.
    /// </summary>
    internal class LogoPanel : Panel, ISettingsHolder
    {
        private readonly Label label;
        private ISystemInfo system;

        public LogoPanel()
        {
            label = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleRight,
                AutoEllipsis = true,
                Cursor = Cursors.Hand
            };
            label.Click += OnLabelClick;
            Controls.Add(label);
        }

        public event EventHandler yfjn;

        /// <summary>
        /// The system shown, or null for none.
        /// </summary>
        public ISystemInfo ulep
        {
            get
            {
                return system;
            }

            set
            {
                system = value;
                label.Text = value == null ? string.Empty : value.Title;
            }
        }

        ISystemInfo ISettingsHolder.Settings
        {
            get { return ulep; }
            set { ulep = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            yfjn?.Invoke(this, e);
        }

        private void OnLabelClick(object sender, EventArgs e)
        {
            OnClick(e);
        }
    }
}
