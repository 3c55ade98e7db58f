/*
 * Defines small data holders and a transparent drawing panel. The holders are a width, height and
 * enabled triple, a subclass of it that adds a selection flag, and a bundle of mouse event
 * arguments with an index and a free tag object. TransparentPanel is a Panel set up for a
 * transparent, double-buffered background drawn entirely in paint handlers. OpacitySlider derives
 * from TransparentPanel.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ALSAZO.GUI
{
    public class SliderState
    {
        public int Width;
        public int Height;
        public bool Enabled;

        /// <summary>
        /// The parameters are stored in order: x becomes Width, y becomes Height and newcoords
        /// becomes Enabled.
        /// </summary>
        public SliderState(int x, int y, bool newcoords)
        {
            this.Width = x;
            this.Height = y;
            this.Enabled = newcoords;
        }
    }

    public class ExtendedSliderState : SliderState
    {
        public bool Selected = false;

        public ExtendedSliderState(int x, int y, bool newcoords) : base(x, y, newcoords)
        {
        }
    }

    public class MouseEventInfo
    {
        public MouseEventArgs Args;
        public int Index;
        public object Tag;

        public MouseEventInfo(MouseEventArgs e, int index, object curvestyle)
        {
            this.Args = e;
            this.Index = index;
            this.Tag = curvestyle;
        }
    }

    public class TransparentPanel : Panel
    {
        private System.ComponentModel.Container components;
        public TransparentPanel()
        {
            // SupportsTransparentBackColor must be set before InitializeComponent assigns
            // Color.Transparent to BackColor, because WinForms throws an ArgumentException for a
            // transparent back colour on a control without this style.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
            // This runs after UpdateStyles so that the transparent back colour is accepted.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.BackColor = Color.Transparent;
            this.Name = "TransparentPanel";

            this.ResumeLayout(false);
        }
    }
}
