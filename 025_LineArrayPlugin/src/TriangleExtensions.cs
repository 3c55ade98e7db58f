/*
 * Rotates a coordinate frame by rotating its origin and the world points at local (1,0) and (0,1).
 * It then rebuilds the plane and axes from the rotated origin and the differences to it.
 */
namespace LineArrayPlugin
{
    public static class TriangleExtensions
    {
        public static CoordinateFrame TransformTriangle(this AxisAngle rotation, CoordinateFrame frame)
        {
            Point3D origin = frame.Origin;
            Point3D xAxisPoint = frame.ToWorld(new Point2D(1d, 0d));
            Point3D yAxisPoint = frame.ToWorld(new Point2D(0d, 1d));
            origin = rotation.Apply(origin);
            xAxisPoint = rotation.Apply(xAxisPoint);
            yAxisPoint = rotation.Apply(yAxisPoint);
            return new CoordinateFrame(new Plane3D(origin, xAxisPoint - origin, yAxisPoint - origin), origin, xAxisPoint - origin, yAxisPoint - origin);
        }
    }
}
