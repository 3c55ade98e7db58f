// Part of the stand-in DockPanelSuite theme (PlainTheme): the caption bar of a tool window's pane.
using System.Drawing;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>
    /// A pane's caption: its caption text on the caption colour (active or inactive), and a close
    /// cross at the right when the active content may be closed.
    /// </summary>
    internal class PlainDockPaneCaption : DockPaneCaptionBase
    {
        private const int TextPadding = 3;

        public PlainDockPaneCaption(DockPane pane)
            : base(pane)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override int MeasureHeight()
        {
            return Font.Height + 2 * TextPadding;
        }

        private bool CloseVisible
        {
            get { return DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButtonVisible; }
        }

        private Rectangle CloseBounds
        {
            get { return new Rectangle(Width - Height, 0, Height, Height); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            bool active = DockPane.IsActivated;
            Color text = active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;
            e.Graphics.Clear(active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
            Rectangle textBounds = new Rectangle(TextPadding, 0, Width - 2 * TextPadding - (CloseVisible ? Height : 0), Height);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, textBounds, text,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            // Only a close cross is drawn and handled here; the library's own pane captions also
            // carry auto-hide and options buttons.
            if (CloseVisible)
            {
                Rectangle cross = Rectangle.Inflate(CloseBounds, -Height / 3, -Height / 3);
                using (Pen pen = new Pen(text))
                {
                    e.Graphics.DrawLine(pen, cross.Left, cross.Top, cross.Right, cross.Bottom);
                    e.Graphics.DrawLine(pen, cross.Left, cross.Bottom, cross.Right, cross.Top);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && CloseVisible && CloseBounds.Contains(e.Location))
            {
                DockPane.CloseActiveContent();
            }
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }
}
