using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ReportFactoryBase
{
    /// <summary>
    /// The vertical ruler beside a view: it labels the heights of the shown section (wsgu: its
    /// corners x1, y1, x2, y2, in m) with ticks at 1-2-5 steps, up to the longest length (wsgt).
    /// wsgr/wsgs show and hide it; mkyz is the width it takes (0 while hidden); wsgv takes the
    /// content it measures, wsgw gives the ruler's control.
    /// </summary>
    internal class RulerView : Control, Geometry.IRulerView
    {
        private const int RulerWidth = 40;
        private const int MinTickSpacing = 30;
        private object content;
        private double bottom;
        private double top = 1;
        private double maxLength = double.MaxValue;

        public RulerView()
        {
            Width = RulerWidth;
            Dock = DockStyle.Left;
            DoubleBuffered = true;
            BackColor = SystemColors.Control;
        }

        public int mkyz => Visible ? Width : 0;

        /// <summary>The content measured (the view beside the ruler).</summary>
        public object Content => content;

        public void wsgv(object content)
        {
            this.content = content;
            Invalidate();
        }

        public object wsgw()
        {
            return this;
        }

        public void wsgr()
        {
            Visible = true;
        }

        public void wsgs()
        {
            Visible = false;
        }

        public void wsgu(double x1, double y1, double x2, double y2)
        {
            bottom = Math.Min(y1, y2);
            top = Math.Max(y1, y2);
            Invalidate();
        }

        public void wsgt(double maxLength)
        {
            this.maxLength = maxLength;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            double span = top - bottom;
            if (span <= 0 || Height <= 0)
            {
                return;
            }
            double step = TickStep(span * MinTickSpacing / Height);
            double upper = Math.Min(top, bottom + maxLength);
            using (Pen pen = new Pen(ForeColor))
            using (Brush brush = new SolidBrush(ForeColor))
            {
                for (double value = Math.Ceiling(bottom / step) * step; value <= upper; value += step)
                {
                    float y = (float)((top - value) / span * Height);
                    e.Graphics.DrawLine(pen, Width - 8, y, Width, y);
                    e.Graphics.DrawString(value.ToString("0.##", CultureInfo.CurrentCulture), Font, brush, 1, y);
                }
                e.Graphics.DrawLine(pen, Width - 1, 0, Width - 1, Height);
            }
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
