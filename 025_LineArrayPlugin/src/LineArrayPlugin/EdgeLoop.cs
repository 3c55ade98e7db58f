using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A closed loop of 3-D points (the zones hand their areas on as triangles): X along the
    /// zone, Y across it, Z the height.
    /// </summary>
    public partial class EdgeLoop
    {
        private readonly List<Point3D> points;

        public EdgeLoop(IEnumerable<Point3D> points)
        {
            this.points = points.ToList();
        }

        public EdgeLoop(EdgeLoop other)
            : this(other.points)
        {
        }

        public Point3D this[int index] => points[index];

        public int Count => points.Count;

        /// <summary>
        /// The points in loop order.
        /// </summary>
        public IList<Point3D> ekyg => points.AsReadOnly();

        public Point3D get_ekyg(int index)
        {
            return points[index];
        }
    }
}
