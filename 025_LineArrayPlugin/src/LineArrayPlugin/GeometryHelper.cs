using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Point-in-polygon test on model points.
    /// </summary>
    internal static class GeometryHelper
    {
        /// <summary>
        /// True when the point lies inside the closed polygon (even-odd rule); fewer than three
        /// corners contain nothing.
        /// </summary>
        public static bool IsInside(IEnumerable<Point2D> polygon, Point2D point)
        {
            List<Point2D> corners = polygon.ToList();
            bool inside = false;
            for (int i = 0, j = corners.Count - 1; i < corners.Count; j = i++)
            {
                Point2D a = corners[i];
                Point2D b = corners[j];
                if ((a.Y > point.Y) != (b.Y > point.Y)
                    && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }
            return corners.Count >= 3 && inside;
        }
    }
}
