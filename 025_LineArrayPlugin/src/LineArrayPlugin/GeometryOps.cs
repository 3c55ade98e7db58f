namespace LineArrayPlugin
{
    /// <summary>
    /// Moves frames and directions between placements: ydtx gives a frame of the model in a
    /// coordinate source's own coordinates, or the same frame with its origin at a point; ydty
    /// turns a direction by a source's rotation (its position left out).
    /// </summary>
    internal static class GeometryOps
    {
        /// <summary>The frame with its axes kept and its origin moved to origin.</summary>
        public static CoordinateFrame ydtx(CoordinateFrame frame, Point3D origin)
        {
            return new CoordinateFrame(new Plane3D(origin, frame.XAxis, frame.YAxis), origin, frame.XAxis, frame.YAxis);
        }

        /// <summary>
        /// The frame of the model in the source's own coordinates (taken in by wdlv, as
        /// HeightLimitedSource takes the section into its owner), so that the source's own points
        /// map onto it.
        /// </summary>
        public static CoordinateFrame ydtx(CoordinateSource source, CoordinateFrame frame)
        {
            Point3D origin = source.wdlv(frame.Origin);
            Point3D xAxis = source.wdlv(frame.Origin + frame.XAxis) - origin;
            Point3D yAxis = source.wdlv(frame.Origin + frame.YAxis) - origin;
            return new CoordinateFrame(new Plane3D(origin, xAxis, yAxis), origin, xAxis, yAxis);
        }

        /// <summary>The direction turned as the source turns its points.</summary>
        public static Point3D ydty(CoordinateSource source, Point3D direction)
        {
            return ToWorld(source, direction) - ToWorld(source, new Point3D(0, 0, 0));
        }

        private static Point3D ToWorld(CoordinateSource source, Point3D point)
        {
            Vector3 world = source.ToWorld(new Vector3(point.X, point.Y, point.Z));
            return new Point3D(world.X, world.Y, world.Z);
        }
    }
}
