namespace LineArrayPlugin
{
    /// <summary>
    /// A turn in the drawing plane about the origin, by Angle radians counter-clockwise.
    /// </summary>
    internal class Rotation
    {
        public Rotation()
        {
        }

        public Rotation(double angle)
        {
            Angle = angle;
        }

        /// <summary>
        /// Radians, counter-clockwise.
        /// </summary>
        public double Angle { get; set; }

        /// <summary>
        /// The point turned about the origin by Angle.
        /// </summary>
        public Point2D toyf(Point2D point)
        {
            double cos = System.Math.Cos(Angle);
            double sin = System.Math.Sin(Angle);
            return new Point2D(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos);
        }
    }
}
