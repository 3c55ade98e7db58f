namespace BRASATRA.Geometry
{
    /// <summary>
    /// The box a path takes up (PathData).
    /// </summary>
    public class GeometryPath : PathData
    {
        public GeometryPath(Point2D first, Point2D second) : base(first, second)
        {
        }
    }

    /// <summary>
    /// A node's rotation and offset (Bounds).
    /// </summary>
    public class Transform2D : Bounds
    {
        public Transform2D(Point2D offset, double angle) : base(offset, angle)
        {
        }
    }
}
