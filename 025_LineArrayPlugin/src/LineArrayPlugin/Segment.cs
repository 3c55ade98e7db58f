using System.Drawing;

namespace LineArrayPlugin
{
    /// <summary>
    /// A straight piece of line on the drawing surface, from Start to End, as the snappers and
    /// the zone shapes hand it around.
    /// </summary>
    internal class Segment
    {
        public Segment(PointF start, PointF end)
        {
            Start = start;
            End = end;
        }

        public PointF Start { get; set; }

        public PointF End { get; set; }

        public double Length
        {
            get
            {
                double dx = End.X - Start.X;
                double dy = End.Y - Start.Y;
                return System.Math.Sqrt(dx * dx + dy * dy);
            }
        }
    }
}
