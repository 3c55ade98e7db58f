using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A turn as three angles in radians: Alpha about the vertical axis (the azimuth), then Beta
    /// about the turned y axis (the elevation), then Gamma about the turned x axis (the roll).
    /// </summary>
    internal class EulerAngles
    {
        public EulerAngles(double alpha, double beta, double gamma)
        {
            Alpha = alpha;
            Beta = beta;
            Gamma = gamma;
        }

        public double Alpha { get; }

        public double Beta { get; }

        public double Gamma { get; }

        public double Azimuth => Alpha;

        public double Elevation => Beta;

        public double Roll => Gamma;
    }

    /// <summary>
    /// Converts a source's turn between a rotation and its Euler angles (EulerAngles, z then y
    /// then x, as 023's AngleMath reads a rotation); pssj, Convert and To/FromEulerAngles are the
    /// same two conversions.
    /// </summary>
    internal class SoundSourceGeometryCalculator
    {
        public EulerAngles ToEulerAngles(AxisAngle rotation)
        {
            Tuple<double, double, double> angles = AngleMath.fmeg(rotation);
            return new EulerAngles(angles.Item1, -angles.Item2, angles.Item3);
        }

        public EulerAngles ToEulerAngles(DefaultSolver.SolverRotation rotation)
        {
            return ToEulerAngles(rotation.Value);
        }

        /// <summary>
        /// The rotation that turns by gamma about x, then beta up (about -y: a positive elevation
        /// raises the aim, x, towards z, as the source's boxes and the side view tilt), then alpha
        /// about z.
        /// </summary>
        public AxisAngle FromEulerAngles(double alpha, double beta, double gamma)
        {
            return AngleCalculator.fmeg(alpha, beta, gamma);
        }

        public EulerAngles Convert(DefaultSolver.SolverRotation rotation)
        {
            return ToEulerAngles(rotation);
        }

        public EulerAngles Convert(AxisAngle rotation)
        {
            return ToEulerAngles(rotation);
        }

        public AxisAngle Convert(double alpha, double beta, double gamma)
        {
            return FromEulerAngles(alpha, beta, gamma);
        }

        public EulerAngles pssj(DefaultSolver.SolverRotation rotation)
        {
            return ToEulerAngles(rotation);
        }

        public AxisAngle pssj(double alpha, double beta, double gamma)
        {
            return FromEulerAngles(alpha, beta, gamma);
        }
    }
}
