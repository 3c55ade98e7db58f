using System;

namespace LineArrayPlugin
{
    /// <summary>Makes the axis convention an exported file states its angles in (evdy).</summary>
    internal class nmgy
    {
        /// <summary>The convention whose x axis points along forward and whose z axis along up.</summary>
        public nmha evdy(Point3D forward, Point3D up)
        {
            return new nmha(forward, up);
        }
    }

    /// <summary>
    /// An axis convention of an exported file: its x axis along a given model direction (forward),
    /// its z axis along another (up), y completing them. hwre gives a model rotation's Euler
    /// angles (about z, then y, then x) as that convention states them.
    /// </summary>
    internal class nmha
    {
        // Turns the convention's axes onto the model's directions.
        private readonly AxisAngle toModel;

        public nmha(Point3D forward, Point3D up)
        {
            AxisAngle alongForward = AxisAngle.xpck(new Point3D(1, 0, 0), forward);
            Point3D turnedUp = alongForward.Apply(new Point3D(0, 0, 1));
            AxisAngle aboutForward = Opposite(turnedUp, up)
                ? new AxisAngle(forward, Math.PI)
                : AxisAngle.xpck(turnedUp, up);
            toModel = AxisAngle.xpck(aboutForward, alongForward);
        }

        public EulerAngles hwre(AxisAngle rotation)
        {
            AxisAngle inConvention = AxisAngle.xpck(toModel.xpck(), AxisAngle.xpck(rotation, toModel));
            Tuple<double, double, double> angles = AngleMath.fmeg(inConvention);
            return new EulerAngles(angles.Item1, angles.Item2, angles.Item3);
        }

        private static bool Opposite(Point3D a, Point3D b)
        {
            double dot = a.X * b.X + a.Y * b.Y + a.Z * b.Z;
            double lengths = Math.Sqrt((a.X * a.X + a.Y * a.Y + a.Z * a.Z) * (b.X * b.X + b.Y * b.Y + b.Z * b.Z));
            return lengths > 0 && dot / lengths < -1 + 1e-12;
        }
    }
}
