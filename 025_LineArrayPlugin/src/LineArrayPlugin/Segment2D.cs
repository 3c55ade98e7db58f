namespace LineArrayPlugin
{
    /// <summary>
    /// A 2-D line segment in model coordinates, from Start to End (also called Range2: the
    /// barrier records, clipped connector stretches and drawn segments of the views).
    /// </summary>
    internal class Segment2D
    {
        public Segment2D(Point2D start, Point2D end)
        {
            Start = start;
            End = end;
        }

        public Point2D Start { get; }

        public Point2D End { get; }

        public Point2D Direction => End - Start;

        public double Length => System.Math.Sqrt(Direction * Direction);

        /// <summary>
        /// The point at fraction t of the way from Start (0) to End (1).
        /// </summary>
        public Point2D At(double t) => Start + Direction * t;

        /// <summary>
        /// The distance from the point to the nearest point of the segment.
        /// </summary>
        public double wdid(Point2D point)
        {
            Point2D direction = End - Start;
            double lengthSquared = direction * direction;
            double t = lengthSquared == 0.0 ? 0.0 : System.Math.Max(0.0, System.Math.Min(1.0, ((point - Start) * direction) / lengthSquared));
            return point.DistanceTo(Start + direction * t);
        }

        /// <summary>
        /// True when the two segments cross; the crossing point is written to intersection.
        /// Parallel segments never cross.
        /// </summary>
        public bool Intersects(Segment2D other, ref Point2D intersection)
        {
            Point2D r = End - Start;
            Point2D s = other.End - other.Start;
            double denominator = Cross(r, s);
            if (denominator == 0.0)
            {
                return false;
            }
            Point2D offset = other.Start - Start;
            double t = Cross(offset, s) / denominator;
            double u = Cross(offset, r) / denominator;
            if (t < 0.0 || t > 1.0 || u < 0.0 || u > 1.0)
            {
                return false;
            }
            intersection = Start + r * t;
            return true;
        }

        /// <summary>
        /// Which side of the segment's line the point lies on: 1 left, -1 right, 0 on it.
        /// </summary>
        public int SideOf(Point2D point)
        {
            return System.Math.Sign(Cross(End - Start, point - Start));
        }

        private static double Cross(Point2D a, Point2D b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
    }
}
