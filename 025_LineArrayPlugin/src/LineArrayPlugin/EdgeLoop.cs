using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A closed loop of 3-D points (the zones hand their areas on as triangles): X along the
    /// zone, Y across it, Z the height.
    /// </summary>
    internal class EdgeLoop
    {
        private readonly List<Vector3> points;

        public EdgeLoop(IEnumerable<Vector3> points)
        {
            this.points = points.ToList();
        }

        public EdgeLoop(IEnumerable<Point3D> points)
            : this(points.Select(p => new Vector3(p.X, p.Y, p.Z)))
        {
        }

        public EdgeLoop(EdgeLoop other)
            : this(other.points)
        {
        }

        public Vector3 this[int index] => points[index];

        public int Count => points.Count;

        /// <summary>
        /// The points in loop order.
        /// </summary>
        public IList<Vector3> ekyg => points.AsReadOnly();

        public Vector3 get_ekyg(int index)
        {
            return points[index];
        }
    }
}
