namespace LineArrayPlugin
{
    /// <summary>
    /// A triangle of model points (the zones' area triangles seen from above).
    /// </summary>
    internal class Triangle2
    {
        private readonly Point2D[] corners;

        public Triangle2(Point2D[] corners)
        {
            if (corners == null || corners.Length != 3)
            {
                throw new System.ArgumentException("A triangle has three corners.", "corners");
            }
            this.corners = (Point2D[])corners.Clone();
        }

        public Point2D this[int index] => corners[index];

        public Point2D get_aqur(int index)
        {
            return corners[index];
        }
    }

    /// <summary>
    /// Triangle tests.
    /// </summary>
    internal static class nmhr
    {
        /// <summary>
        /// True when the point lies in the triangle or on its edge.
        /// </summary>
        public static bool vonx(Triangle2 triangle, Point2D point)
        {
            double d1 = Side(point, triangle[0], triangle[1]);
            double d2 = Side(point, triangle[1], triangle[2]);
            double d3 = Side(point, triangle[2], triangle[0]);
            bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
            bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(hasNegative && hasPositive);
        }

        private static double Side(Point2D p, Point2D a, Point2D b)
        {
            return (p.X - b.X) * (a.Y - b.Y) - (a.X - b.X) * (p.Y - b.Y);
        }
    }
}
