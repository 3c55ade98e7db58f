/*
 * Immutable result of ZoneProjector.ReadItems: a projected 3D point and its distance value.
 * Location is just another name for Point.
 */
namespace LineArrayPlugin
{
    internal class ProjectedPoint
    {
        public ProjectedPoint(Point3D point, double minDistance)
        {
            MinDistance = minDistance;
            Point = point;
        }

        public double MinDistance { get; private set; }

        public Point3D Point { get; private set; }

        public Point3D Location => Point;
    }
}
