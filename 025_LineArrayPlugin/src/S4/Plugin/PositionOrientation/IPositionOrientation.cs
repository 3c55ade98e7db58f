/*
 * Declares the plugin's handle on its bound sound source: position and orientation as immutable
 * value types, both settable, with a change event for each and read-only up and front vectors.
 */
namespace S4.Plugin.PositionOrientation
{
    public struct Vector
    {
        public Vector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// W comes first, before X, Y and Z, so the argument order matters when building one.
        /// </summary>
        public Quaternion(double w, double x, double y, double z)
        {
            W = w;
            X = x;
            Y = y;
            Z = z;
        }

        public double W { get; }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }

    /// <summary>
    /// Position and orientation of the sound source a plugin is bound to, writable by the plugin.
    /// </summary>
    public interface IPositionOrientation
    {
        Vector Position { get; set; }

        Quaternion Orientation { get; set; }

        Vector Up { get; }

        Vector Front { get; }

        event System.Action PositionChanged;

        event System.Action OrientationChanged;
    }
}
