/*
 * Saves a form's window state and position, and also its size unless keepSize is set, when the
 * form closes, and restores them when it loads. Values go into one static ProjectDocument shared
 * by every instance, under keys of the form "FormName.Setting", so forms with the same Name share
 * entries. The constructor subscribes to the form's Load and FormClosed events, so it has to be
 * created before the form loads.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using BRASATRA.Focus.GUI.Interfaces;

    internal class FormStatePersister
    {
        private static ProjectDocument settingsStore;
        private readonly Form form;
        private readonly string formName;
        private readonly bool keepSize;

        public FormStatePersister(Form form)
        {
            this.form = form;

            // The name is read once here, so renaming the form later does not change the keys.
            this.formName = this.form.Name;
            this.keepSize = false;

            this.form.Load += this.OnFormLoad;
            this.form.FormClosed += this.OnFormClosed;
        }

        /// <summary>
        /// With keepSize true, only the window state and position are saved and restored, and the
        /// form keeps its own size.
        /// </summary>
        public FormStatePersister(Form form, bool keepSize)
            : this(form)
        {
            this.keepSize = keepSize;
        }

        #region Settings

        /// <summary>
        /// Created on first access and shared by all instances.
        /// </summary>
        public static ProjectDocument SettingsStore
        {
            get
            {
                if (settingsStore == null)
                {
                    settingsStore = new ProjectDocument();
                }
                return settingsStore;
            }
        }


        #endregion Settings

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // When maximized, RestoreBounds gives the normal-size rectangle rather than the
            // screen-filling one.
            Rectangle settings = form.WindowState == FormWindowState.Maximized ? form.RestoreBounds : form.DesktopBounds;

            // For a minimized form nothing is written, so the values from an earlier close stay.
            if (form.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            
            this.WriteSetting("WindowState", (int)form.WindowState);
            this.WriteSetting("X", settings.X);
            this.WriteSetting("Y", settings.Y);

            if (this.keepSize)
            {
                return;
            }
            
            this.WriteSetting("Width", settings.Width);
            this.WriteSetting("Height", settings.Height);
        }

        private void WriteSetting(string name, int value)
        {
            SettingsStore.SetValue(string.Format("{0}.{1}", this.formName, name), value);
        }

        private int ReadSetting(string name, int defaultValue)
        {
            return SettingsStore.GetValue(string.Format("{0}.{1}", this.formName, name), defaultValue);
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            // The form's current values are the defaults, so a missing key leaves that property
            // unchanged.
            FormWindowState settings = (FormWindowState)this.ReadSetting("WindowState", (int)form.WindowState);
            Rectangle bounds = form.WindowState == FormWindowState.Maximized ? form.RestoreBounds : form.DesktopBounds;
            int x = this.ReadSetting("X", bounds.X);
            int y = this.ReadSetting("Y", bounds.Y);
            int width = this.keepSize ? bounds.Width : this.ReadSetting("Width", bounds.Width);
            int height = this.keepSize ? bounds.Height : this.ReadSetting("Height", bounds.Height);

            Rectangle screen = Screen.GetBounds(new Point(x, y));
            // If the saved x lies past the right edge of the screen returned for that point, the
            // window moves to that screen's top-left corner. Example: a screen at x 0 that is 1920
            // wide and a saved x of 2500 give 0, 0.
            if (x > screen.X + screen.Width)
            {
                x = screen.X;
                y = screen.Y;
            }

            form.DesktopBounds = new Rectangle(x, y, width, height);
            // The window state is applied after the bounds.
            form.WindowState = settings;
        }
    }
}
