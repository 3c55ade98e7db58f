using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A view section (Rectangle2) that the projections also build around a set of points
    /// and grow one point at a time (uudi).
    /// </summary>
    internal class SectionBounds : Rectangle2
    {
        public SectionBounds(Point2D min, Point2D max)
            : base(min, max)
        {
        }

        public SectionBounds(IBoundingBox source)
            : base(source)
        {
        }

        /// <summary>The smallest section covering the points (at least one).</summary>
        public SectionBounds(IEnumerable<Point2D> points)
            : this(points.First(), points.First())
        {
            foreach (Point2D point in points)
            {
                Include(point);
            }
        }

        /// <summary>Grows the section just enough to cover the point.</summary>
        public void uudi(Point2D point) => Include(point);
    }
}
