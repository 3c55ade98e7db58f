namespace LineArrayPlugin
{
    /// <summary>
    /// An item's placement in space as the section code needs it: wdlw takes a point of the item
    /// into world coordinates, wdlv a world point into the item's.
    /// </summary>
    internal interface FrameProvider
    {
        Vector3 wdlw(Vector3 point);

        Vector3 wdlv(Vector3 point);
    }

    /// <summary>
    /// Brings a section plane into an item's own coordinates, so the item's outlines (kept in
    /// them) can be cut by it.
    /// </summary>
    internal static class Intersector
    {
        /// <summary>The world plane in the item's coordinates.</summary>
        public static Plane3D yfol(FrameProvider frame, Plane3D plane)
        {
            Vector3 point = ToVector(plane.Point);
            Vector3 local = frame.wdlv(point);
            Vector3 first = frame.wdlv(point + ToVector(plane.First)) - local;
            Vector3 second = frame.wdlv(point + ToVector(plane.Second)) - local;
            return new Plane3D(local, first, second);
        }

        public static Plane3D Create(FrameProvider frame, Plane3D plane) => yfol(frame, plane);

        private static Vector3 ToVector(Point3D p) => new Vector3(p.X, p.Y, p.Z);
    }
}
