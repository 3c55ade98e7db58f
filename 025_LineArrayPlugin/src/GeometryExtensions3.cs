/*
 * Converts between the plugin's Point3D and the sound-source Vector3 component by component. It
 * also turns an Orientation's rotation axis and angle into an AxisAngle, or into a Rotation2 built
 * from that AxisAngle.
 */
namespace LineArrayPlugin
{
    using S4.SoundSources.DllInterfaceTypes;

    internal static class GeometryExtensions3
    {
        public static Point3D ToPoint3D(this Vector3 vector)
        {
            return new Point3D(vector.X, vector.Y, vector.Z);
        }

        public static Vector3 ToVector3(this Point3D point)
        {
            return new Vector3(point.X, point.Y, point.Z);
        }

        public static Rotation2 ToRotation(this Orientation orientation)
        {
            return new Rotation2(ToAxisAngle(orientation));
        }

        public static AxisAngle ToAxisAngle(this Orientation orientation)
        {
            return new AxisAngle(ToPoint3D(orientation.RotationAxis), orientation.RotationAngle);
        }
    }
}
