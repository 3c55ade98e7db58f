/*
 * Supplies docking-panel pieces for a skinned window. A factory gives the DockPanel a
 * DockPaneStrip for each pane. CloseButtonBase tracks whether the mouse is over the control and
 * paints its theme image recolored to ForeColor, with a one-pixel border while hovered.
 * CloseButton supplies the image and a two-state active flag. Hover and active changes invalidate
 * only when the value actually changes, so the button repaints only then.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;
    using IImageResource = ResourceImage;

    internal class DockPaneStripFactory : DockPanelExtender.IDockPaneStripFactory
    {
        public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
        {
            return new DockPaneStrip(pane);
        }
    }

    internal sealed class CloseButton : CloseButtonBase
    {
        private readonly IImageResource image;
        private ColorRole state;

        public CloseButton(IImageResource image)
        {
            this.image = image;
        }

        /// <summary>
        /// Any nonzero value sets Active and zero sets Normal; the getter returns 1 for any state
        /// other than Normal.
        /// </summary>
        public int IsActive
        {
            get
            {
                if (state != ColorRole.Normal)
                {
                    return 1;
                }
                return 0;
            }
            set
            {
                ColorRole newState = value == 0 ? ColorRole.Normal : ColorRole.Active;
                if (newState == state)
                {
                    return;
                }
                state = newState;
                Invalidate();
            }
        }

        public override Image ButtonImage
        {
            get
            {
                return image.Picture;
            }
        }
    }

    internal abstract class CloseButtonBase : Control
    {
        /// <summary>
        /// Taken from the active theme when the control is constructed; only used for DefaultSize.
        /// </summary>
        private readonly IImageResource closeImage = ThemeManager.ActiveTheme.GetImage("DockPane_Close");
        private bool isHovered;

        protected CloseButtonBase()
        {
            // WinForms rejects a transparent BackColor unless this style is set first.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public abstract Image ButtonImage { get; }

        protected bool IsHovered
        {
            get
            {
                return isHovered;
            }
            private set
            {
                if (isHovered == value)
                {
                    return;
                }
                isHovered = value;
                Invalidate();
            }
        }

        protected override Size DefaultSize
        {
            get
            {
                return closeImage.Picture.Size;
            }
        }

        /// <summary>
        /// Recomputes the hover flag from the current cursor position, for cases where no mouse
        /// event arrives; does nothing once the control is disposed.
        /// </summary>
        public void RefreshHoverState()
        {
            if (IsDisposed)
            {
                return;
            }
            bool hovered = ClientRectangle.Contains(PointToClient(Control.MousePosition));
            IsHovered = hovered;
            OnHoverChanged();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Bounds are checked again because move events can arrive with the pointer outside,
            // for example while the mouse is captured after a press.
            bool hovered = ClientRectangle.Contains(e.X, e.Y);
            IsHovered = hovered;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (!IsHovered)
            {
                IsHovered = true;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsHovered)
            {
                IsHovered = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsHovered && Enabled)
            {
                using (Pen pen = new Pen(ForeColor))
                {
                    // Inset by one pixel so the right and bottom edges of the border fall inside
                    // the client area.
                    e.Graphics.DrawRectangle(pen, Rectangle.Inflate(ClientRectangle, -1, -1));
                }
            }
            using (ImageAttributes attributes = new ImageAttributes())
            {
                // Black pixels become ForeColor, and the color of the top-left pixel becomes
                // transparent, so the corner acts as the image's background color.
                ColorMap[] colorMap = new ColorMap[2];
                colorMap[0] = new ColorMap { OldColor = Color.FromArgb(0, 0, 0), NewColor = ForeColor };
                // The image is copied to a Bitmap because Image has no GetPixel; the copy is
                // disposed right after reading.
                using (Bitmap copy = new Bitmap(ButtonImage))
                {
                    colorMap[1] = new ColorMap { OldColor = copy.GetPixel(0, 0), NewColor = Color.Transparent };
                }
                attributes.SetRemapTable(colorMap);
                e.Graphics.DrawImage(ButtonImage, new Rectangle(0, 0, ButtonImage.Width, ButtonImage.Height), 0, 0, ButtonImage.Width, ButtonImage.Height, GraphicsUnit.Pixel, attributes);
            }
            base.OnPaint(e);
        }

        protected void OnHoverChanged()
        {
        }
    }
}
