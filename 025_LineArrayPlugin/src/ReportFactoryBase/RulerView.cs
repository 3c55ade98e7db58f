using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>
    /// The ruler round a view (Geometry.IRulerView): the content given (wsgv) fills it, and a strip
    /// at its left labels the heights of the shown section (wsgu: its corners x1, y1, x2, y2, in m)
    /// in the display unit (wsgt: display units a metre) with ticks at 1-2-5 steps, beside the
    /// part of the content that shows the section (its filling part, a chart below its toolbars).
    /// wsgr/wsgs show and hide the strip; mkyz is the width it takes (0 while hidden); wsgw gives
    /// the control to host.
    /// </summary>
    internal class RulerView : Panel, Geometry.IRulerView
    {
        private const int RulerWidth = 40;
        private const int MinTickSpacing = 30;
        private Control content;
        private double bottom;
        private double top = 1;
        private double unitsPerMetre = 1;

        public RulerView()
        {
            Dock = DockStyle.Fill;
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = SystemColors.Control;
            wsgr();
        }

        public int mkyz => Padding.Left;

        public void wsgv(object content)
        {
            this.content = (Control)content;
            this.content.Dock = DockStyle.Fill;
            Controls.Add(this.content);
            Invalidate();
        }

        public object wsgw()
        {
            return this;
        }

        public void wsgr()
        {
            Padding = new Padding(RulerWidth, 0, 0, 0);
            Invalidate();
        }

        public void wsgs()
        {
            Padding = Padding.Empty;
            Invalidate();
        }

        public void wsgu(double x1, double y1, double x2, double y2)
        {
            bottom = Math.Min(y1, y2);
            top = Math.Max(y1, y2);
            Invalidate();
        }

        public void wsgt(double unitsPerMetre)
        {
            this.unitsPerMetre = unitsPerMetre;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle area = MeasuredArea();
            double span = (top - bottom) * unitsPerMetre;
            if (mkyz == 0 || span <= 0 || area.Height <= 0)
            {
                return;
            }
            double step = TickStep(span * MinTickSpacing / area.Height);
            using (Pen pen = new Pen(ForeColor))
            using (Brush brush = new SolidBrush(ForeColor))
            {
                for (double value = Math.Ceiling(bottom * unitsPerMetre / step) * step; value <= top * unitsPerMetre; value += step)
                {
                    float y = area.Top + (float)((top * unitsPerMetre - value) / span * area.Height);
                    e.Graphics.DrawLine(pen, RulerWidth - 8, y, RulerWidth, y);
                    e.Graphics.DrawString(value.ToString("0.##", CultureInfo.CurrentCulture), Font, brush, 1, y);
                }
                e.Graphics.DrawLine(pen, RulerWidth - 1, area.Top, RulerWidth - 1, area.Bottom);
            }
        }

        /// <summary>Where the content shows the section, in the ruler's coordinates.</summary>
        private Rectangle MeasuredArea()
        {
            Control shown = content?.Controls.Cast<Control>().FirstOrDefault(c => c.Dock == DockStyle.Fill) ?? content;
            return shown == null ? ClientRectangle : RectangleToClient(shown.RectangleToScreen(shown.ClientRectangle));
        }

        /// <summary>The smallest step of 1, 2 or 5 times a power of ten not below the given one.</summary>
        private static double TickStep(double minimum)
        {
            double power = Math.Pow(10, Math.Floor(Math.Log10(minimum)));
            foreach (double factor in new[] { 1d, 2d, 5d, 10d })
            {
                if (factor * power >= minimum)
                {
                    return factor * power;
                }
            }
            return 10 * power;
        }
    }
}
