namespace LineArrayPlugin
{
    /// <summary>
    /// A source's aiming as the plugins take it: horizontal, vertical and roll, in radians.
    /// </summary>
    internal class OrientationAngles
    {
        public OrientationAngles(double horizontal, double vertical, double roll)
        {
            Horizontal = horizontal;
            Vertical = vertical;
            Roll = roll;
        }

        public double Horizontal { get; }

        public double Vertical { get; }

        public double Roll { get; }
    }
}
