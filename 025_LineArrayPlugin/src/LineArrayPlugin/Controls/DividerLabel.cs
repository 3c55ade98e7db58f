namespace LineArrayPlugin
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A label that divides a form: its text followed by a 3-D line (Border3DStyle LineStyle)
    /// across the rest of its width, or, when IsVertical, a vertical line down its middle.
    /// LineOffset moves the line from the text's middle (horizontal) or the label's middle
    /// (vertical), in pixels.
    /// </summary>
    public class DividerLabel : Label
    {
        private bool isVertical;
        private int lineOffset;
        private Border3DStyle lineStyle = Border3DStyle.Etched;

        public DividerLabel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            AutoSize = false;
        }

        public bool IsVertical
        {
            get
            {
                return isVertical;
            }
            set
            {
                isVertical = value;
                Invalidate();
            }
        }

        public int LineOffset
        {
            get
            {
                return lineOffset;
            }
            set
            {
                lineOffset = value;
                Invalidate();
            }
        }

        public Border3DStyle LineStyle
        {
            get
            {
                return lineStyle;
            }
            set
            {
                lineStyle = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (isVertical)
            {
                int x = ClientSize.Width / 2 + lineOffset;
                ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(x, 0, 2, ClientSize.Height), lineStyle, Border3DSide.Left);
                return;
            }
            Size textSize = TextRenderer.MeasureText(e.Graphics, Text, Font);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, 0), ForeColor);
            int start = string.IsNullOrEmpty(Text) ? 0 : textSize.Width + 2;
            int y = textSize.Height / 2 + lineOffset;
            if (start < ClientSize.Width)
            {
                ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(start, y, ClientSize.Width - start, 2), lineStyle, Border3DSide.Top);
            }
        }
    }
}
