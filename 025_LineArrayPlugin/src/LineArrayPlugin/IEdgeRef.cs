namespace LineArrayPlugin
{
    /// <summary>
    /// A point in the loudspeaker data engine's frame (metres), as a box position or a receiver
    /// position is handed to it.
    /// </summary>
    internal class IEdgeRef
    {
        public IEdgeRef(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
