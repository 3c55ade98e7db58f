using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The level view's lock toggle: a check button whose picture is the theme's image named by
    /// ImageKey ("lock"), taken again whenever the theme changes. LockEnabled switches the toggle
    /// on or off.
    /// </summary>
    internal class LockSideButton : ToolStripButton
    {
        private IDockPanel dockPanel;

        /// <summary>The theme the button takes its picture from.</summary>
        public IDockPanel DockPanel
        {
            get { return dockPanel; }
            set
            {
                if (dockPanel != null)
                {
                    dockPanel.ThemeChanged -= UpdateImage;
                }
                dockPanel = value;
                if (dockPanel != null)
                {
                    dockPanel.ThemeChanged += UpdateImage;
                }
                UpdateImage();
            }
        }

        public bool LockEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        private void UpdateImage()
        {
            if (dockPanel != null && !string.IsNullOrEmpty(ImageKey))
            {
                Image = dockPanel.GetImage(ImageKey).Picture;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && dockPanel != null)
            {
                dockPanel.ThemeChanged -= UpdateImage;
            }
            base.Dispose(disposing);
        }
    }
}
