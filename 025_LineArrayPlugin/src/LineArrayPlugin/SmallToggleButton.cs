using System.Drawing;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// How a SmallToggleButton looks: a plain button, or a toggle shown pressed while expanded.
    /// </summary>
    internal enum ButtonMode
    {
        Push,
        Toggle
    }

    /// <summary>
    /// A small flat button with a chevron that shows whether the panel part it controls is
    /// collapsed (pointing down) or expanded (pointing up). The owner switches State on Click.
    /// </summary>
    internal class SmallToggleButton : Control
    {
        private CornerState state = CornerState.Collapsed;
        private ButtonMode mode = ButtonMode.Push;

        public SmallToggleButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint, true);
            Size = new Size(16, 16);
        }

        public CornerState State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    Invalidate();
                }
            }
        }

        public ButtonMode Mode
        {
            get { return mode; }
            set
            {
                if (mode != value)
                {
                    mode = value;
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            if (mode == ButtonMode.Toggle && state == CornerState.Expanded)
            {
                ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.SunkenOuter);
            }
            float cx = Width / 2f;
            float cy = Height / 2f;
            float half = System.Math.Min(Width, Height) / 4f;
            PointF[] chevron = state == CornerState.Expanded
                ? new[] { new PointF(cx - half, cy + half / 2f), new PointF(cx, cy - half / 2f), new PointF(cx + half, cy + half / 2f) }
                : new[] { new PointF(cx - half, cy - half / 2f), new PointF(cx, cy + half / 2f), new PointF(cx + half, cy - half / 2f) };
            using (Pen pen = new Pen(Enabled ? ForeColor : SystemColors.GrayText, 2f))
            {
                e.Graphics.DrawLines(pen, chevron);
            }
        }
    }
}
