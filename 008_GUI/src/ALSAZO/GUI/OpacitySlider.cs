/*
 * Provides a panel control for picking an opacity from 0 to 100 by clicking or dragging with the
 * left mouse button. The mouse position along the horizontal or vertical axis is mapped linearly
 * to a value, and the Opacity setter clamps it, raises ValueChanged and repaints when it changes.
 * Painting draws a checkerboard, a gradient from transparent to the opaque BackColor, and a line
 * with two white triangle markers at the current value.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ALSAZO.GUI
{
    public class OpacitySlider : TransparentPanel
    {
        private System.ComponentModel.IContainer components;
        private int _value = 50;
        private bool _maingradienthorizontal = true;
        /// <summary>
        /// Half the base width and the height of each triangle marker, in pixels.
        /// </summary>
        private int _arrowlen = 4;

        public OpacitySlider()
        {
            InitializeComponent();
            this.Cursor = Cursors.Hand;
        }

        public event EventHandler ValueChanged;

        [Category("OpacitySlider"), Description("Show gradient horizontally or vertically?"), DefaultValue(true)]
        public bool MainGradientHorizontal
        {
            get { return _maingradienthorizontal; }
            set
            {
                if (_maingradienthorizontal != value)
                {
                    _maingradienthorizontal = value;
                    this.Invalidate();
                }
            }
        }

        [Category("OpacitySlider"), Description("Pixel size for the sliders."), DefaultValue(5)]
        public int ArrowLen
        {
            get { return _arrowlen; }
            set
            {
                // Negative sizes are clamped to 0, which collapses the markers to a point on the
                // line.
                if (value < 0) { value = 0; }
                if (_arrowlen != value)
                {
                    _arrowlen = value;
                    this.Invalidate();
                }
            }
        }

        [Category("OpacitySlider"), Description("Current value of opacity. 0=transparent, 100=opaque."), DefaultValue(50)]
        public int Opacity
        {
            get { return _value; }
            set
            {
                // Out-of-range values, such as those from dragging beyond the control's edge, are
                // clamped. The event fires only on a real change, so moving within the same value
                // raises nothing.
                if (value < 0) { value = 0; }
                if (value > 100) { value = 100; }
                if (_value != value)
                {
                    _value = value;
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, new EventArgs());
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Maps a client coordinate to 0 to 100 across the pixel range 0 to size-1, and the Opacity
        /// setter clamps the result. Example: with a width of 101, X=50 gives 50. In vertical mode
        /// the Y axis is flipped, so the top edge gives 100 and the bottom edge gives 0.
        /// </summary>
        void checkpos(Point coord)
        {
            if (_maingradienthorizontal)
            {
                Opacity = (int)System.Math.Round(100f * (coord.X) / (ClientSize.Width - 1));
            }
            else
            {
                Opacity = (int)System.Math.Round(100f * ((ClientSize.Height - 1) - (coord.Y)) / (ClientSize.Height - 1));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Only drags with the left button held change the value; plain hovering does nothing.
            if (e.Button == MouseButtons.Left)
            {
                checkpos(e.Location);
            }
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Restricted to single clicks; the first click of a double click is also reported
            // here.
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                checkpos(e.Location);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            DrawCheckerboard(e.Graphics, this.ClientRectangle);

            var backcolor = this.BackColor;
            // The alpha of BackColor is dropped so that the gradient's far end is fully opaque.
            // With the panel's default Color.Transparent this end is white.
            Color color1 = Color.FromArgb(backcolor.R, backcolor.G, backcolor.B);
            // At 0 degrees the gradient runs from left to right. At 270 degrees it runs from
            // bottom to top, so the opaque end sits at the top, matching checkpos, where the top
            // means 100.
            float anglecolgrad = (_maingradienthorizontal ? 0.0f : 270.0f);
            Rectangle r = this.ClientRectangle;
            // The brush rectangle is enlarged by 2 pixels on each side so the gradient covers the
            // client edges fully.
            r.Inflate(2, 2);
            System.Drawing.Drawing2D.LinearGradientBrush br = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.Transparent, color1, anglecolgrad);
            e.Graphics.FillRectangle(br, r);

            float val = 0.01f * _value;

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            if (_maingradienthorizontal)
            {
                // Uses the same 0 to size-1 mapping as checkpos. Example: with a width of 201 and
                // a value of 25, the line is drawn at x=50.
                int pixelpos = (int)System.Math.Round((this.ClientSize.Width - 1) * val);
                e.Graphics.DrawLine(Pens.Black, pixelpos, 0, pixelpos, this.ClientSize.Height);

                System.Drawing.Drawing2D.GraphicsPath pz = new System.Drawing.Drawing2D.GraphicsPath();
                // The bottom marker is a triangle pointing up from the bottom edge; pz2 is a
                // matching triangle pointing down from the top edge.
                pz.AddLine(pixelpos - _arrowlen, this.ClientSize.Height - 1, pixelpos + _arrowlen, this.ClientSize.Height - 1);
                pz.AddLine(pixelpos + _arrowlen, this.ClientSize.Height - 1, pixelpos, this.ClientSize.Height - _arrowlen - 1);
                pz.AddLine(pixelpos, this.ClientSize.Height - _arrowlen - 1, pixelpos - _arrowlen, this.ClientSize.Height - 1);
                pz.CloseFigure();
                e.Graphics.FillPath(Brushes.White, pz);
                e.Graphics.DrawPath(Pens.Black, pz);

                System.Drawing.Drawing2D.GraphicsPath pz2 = new System.Drawing.Drawing2D.GraphicsPath();
                pz2.AddLine(pixelpos - _arrowlen, 0, pixelpos + _arrowlen, 0);
                pz2.AddLine(pixelpos + _arrowlen, 0, pixelpos, _arrowlen);
                pz2.AddLine(pixelpos, _arrowlen, pixelpos - _arrowlen, 0);
                pz2.CloseFigure();
                e.Graphics.FillPath(Brushes.White, pz2);
                e.Graphics.DrawPath(Pens.Black, pz2);
            }
            else
            {
                // Flipped like checkpos, so 100 lies at y=0. The left marker points right and the
                // right marker points left.
                int pixelpos = (int)System.Math.Round((this.ClientSize.Height - 1) - (((this.ClientSize.Height - 1) * val)));
                e.Graphics.DrawLine(Pens.Black, 0, pixelpos, this.ClientSize.Width, pixelpos);

                System.Drawing.Drawing2D.GraphicsPath pz = new System.Drawing.Drawing2D.GraphicsPath();
                pz.AddLine(0, pixelpos - _arrowlen, 0, pixelpos + _arrowlen);
                pz.AddLine(0, pixelpos + _arrowlen, _arrowlen, pixelpos);
                pz.AddLine(_arrowlen, pixelpos, 0, pixelpos - _arrowlen);
                pz.CloseFigure();
                e.Graphics.FillPath(Brushes.White, pz);
                e.Graphics.DrawPath(Pens.Black, pz);


                System.Drawing.Drawing2D.GraphicsPath pz2 = new System.Drawing.Drawing2D.GraphicsPath();
                pz2.AddLine(this.ClientSize.Width - 1, pixelpos - _arrowlen, this.ClientSize.Width - 1, pixelpos + _arrowlen);
                pz2.AddLine(this.ClientSize.Width - 1, pixelpos + _arrowlen, this.ClientSize.Width - 1 - _arrowlen, pixelpos);
                pz2.AddLine(this.ClientSize.Width - 1 - _arrowlen, pixelpos, this.ClientSize.Width - 1, pixelpos - _arrowlen);
                pz2.CloseFigure();
                e.Graphics.FillPath(Brushes.White, pz2);
                e.Graphics.DrawPath(Pens.Black, pz2);
            }
        }

        internal void DrawCheckerboard(Graphics g, Rectangle r)
        {
            // Uses 4-pixel cells. Ceiling counts partial cells at the right and bottom edges, and
            // the cell colour alternates by the parity of x+y.
            float w = 4.0f;
            int wi = (int)(System.Math.Ceiling(r.Width / w)), hi = (int)(System.Math.Ceiling(r.Height / w));
            for (int x = 0; x < wi; x++)
            {
                for (int y = 0; y < hi; y++)
                {
                    System.Drawing.Brush gr = ((x + y) % 2 == 0 ? Brushes.White : Brushes.DarkGray);
                    g.FillRectangle(gr, r.Left + x * w, r.Top + y * w, w, w);
                }
            }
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
            this.components = new System.ComponentModel.Container();
        }
    }
}
