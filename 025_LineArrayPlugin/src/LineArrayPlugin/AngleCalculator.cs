using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Turns between rotations and their angles about z, then y, then x (yaw, pitch, roll, in
    /// radians): fmeg of a rotation gives the angles (023's AngleMath; its pitch turns about y),
    /// fmeg of three angles the rotation that applies roll, then pitch, then yaw, the pitch raising
    /// x towards z (about -y) as SoundSourceGeometryCalculator reads and makes a source's aiming.
    /// </summary>
    internal static class AngleCalculator
    {
        public static Tuple<double, double, double> fmeg(RotationAboutPoint rotation) => AngleMath.fmeg(rotation);

        public static Tuple<double, double, double> fmeg(AxisAngle rotation) => AngleMath.fmeg(rotation);

        public static Tuple<double, double, double> GetAngles(AxisAngle rotation) => AngleMath.fmeg(rotation);

        public static AxisAngle fmeg(double yaw, double pitch, double roll)
        {
            AxisAngle aboutZ = new AxisAngle(new Vector3(0, 0, 1), yaw);
            AxisAngle aboutY = new AxisAngle(new Vector3(0, 1, 0), -pitch);
            AxisAngle aboutX = new AxisAngle(new Vector3(1, 0, 0), roll);
            return AxisAngle.xpck(aboutZ, AxisAngle.xpck(aboutY, aboutX));
        }
    }
}
