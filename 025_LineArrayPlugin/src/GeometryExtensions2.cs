/*
 * Extension helpers that build coordinate frames from mappings of 2D points to 3D points. Each
 * samples the origin and two unit points and takes the differences as axes. ToCoordinateFrame also
 * sends the points through the FrameProvider used as a CoordinateSource. TranslateFrame keeps a
 * frame's axes but moves its origin, and GetSegmentEndpoints maps a surface's two ends through a
 * frame.
 */
using S4.Core.Types;
using S4.Core.Iter;
using BRASATRA.Drawing.TwoD;
using S4.Geometry;

namespace LineArrayPlugin
{
    internal static class GeometryExtensions2
    {
        /// <summary>
        /// Maps the 2D origin and the points (1,0) and (0,1) through the frame and then into the
        /// provider's own coordinates. The axes are the differences from the mapped origin. The
        /// (1,0) direction comes before the (0,1) direction in both constructors.
        /// </summary>
        public static CoordinateFrame ToCoordinateFrame(this FrameProvider frameProvider, CoordinateFrame frame)
        {
            var some_vector = Point2D.Origin();
            var unit_vector_x = new Point2D(0, 1);
            var unit_vector_y = new Point2D(1, 0);

            Point3D some_point = ((CoordinateSource)frameProvider).ToWorld(frame.Transform(some_vector));

            Point3D projected_x = ((CoordinateSource)frameProvider).ToWorld(frame.Transform(unit_vector_x)) - some_point;
            Point3D projected_y = ((CoordinateSource)frameProvider).ToWorld(frame.Transform(unit_vector_y)) - some_point;
            Plane3D local_coord = new Plane3D(some_point, projected_y, projected_x);

            var screen_space = new CoordinateFrame(local_coord, some_point, projected_y, projected_x);
            return screen_space;
        }

        /// <summary>
        /// Only differences between transformed points are used, so the frame's own origin drops
        /// out. For example, if the frame maps the origin to (5,0,0) and (1,0) to (6,0,0), the
        /// result has axis (1,0,0) anchored at the given origin.
        /// </summary>
        public static CoordinateFrame TranslateFrame(this CoordinateFrame frame, Point3D origin)
        {
            var some_vector = Point2D.Origin();
            var unit_vector_x = new Point2D(0, 1);
            var unit_vector_y = new Point2D(1, 0);

            Point3D some_point = frame.Transform(some_vector);

            Point3D projected_x = frame.Transform(unit_vector_x) - some_point;
            Point3D projected_y = frame.Transform(unit_vector_y) - some_point;
            Plane3D local_coord = new Plane3D(origin, projected_y, projected_x);

            var screen_space = new CoordinateFrame(local_coord, origin, projected_y, projected_x);
            return screen_space;
        }

        /// <summary>
        /// Both ends of the surface go through the frame's Transform, and the results become the
        /// segment's start and end in that order.
        /// </summary>
        public static Segment2D GetSegmentEndpoints(this CoordinateFrame frame, ISurface surface)
        {
            return new Segment2D(frame.Transform(surface.Start), frame.Transform(surface.End));
        }
    }
}
