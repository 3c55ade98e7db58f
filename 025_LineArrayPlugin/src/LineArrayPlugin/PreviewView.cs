using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// The filter preview pane: shows one content control (odko), or nothing while oarj is set.
    /// </summary>
    internal interface IPreviewView
    {
        /// <summary>The pane's own dock window, to dock in the main window.</summary>
        object odkp();

        /// <summary>Shows <paramref name="content"/> (a Control) in place of the previous one.</summary>
        void odko(object content);

        /// <summary>True while there is nothing to preview: the content is hidden.</summary>
        bool oarj { get; set; }
    }

    [Export]
    internal class PreviewView : DockContent, IPreviewView, IImageSource
    {
        public PreviewView()
        {
            Text = "Filter";
            TabText = Text;
        }

        protected override string GetPersistString()
        {
            // DockPanel Suite matches saved layouts to windows by this string.
            return ViewNames.FilterName;
        }

        public object odkp()
        {
            return this;
        }

        public void odko(object content)
        {
            Controls.Clear();
            Control control = content as Control;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                control.Visible = !oarj;
                Controls.Add(control);
            }
        }

        public bool oarj
        {
            get { return isEmpty; }
            set
            {
                isEmpty = value;
                foreach (Control control in Controls)
                {
                    control.Visible = !value;
                }
            }
        }

        /// <summary>File > Export picture takes the previewed content as the pane shows it.</summary>
        public bool HasImage() => Previewed != null && Previewed.Visible;

        public Bitmap GetImage() => CaptureImage(Previewed.Width, Previewed.Height);

        public Bitmap CaptureImage(int width, int height) => FilterViewHost.PictureOf(Previewed, width, height);

        private Control Previewed => Controls.Cast<Control>().FirstOrDefault();

        private bool isEmpty;
    }
}
