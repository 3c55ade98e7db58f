using System;

namespace LineArrayPlugin
{
    /// <summary>Makes the axis convention an exported file states its angles in (evdy).</summary>
    internal class nmgy
    {
        /// <summary>The convention whose y axis points against right and whose z axis along up.</summary>
        public nmha evdy(Point3D right, Point3D up)
        {
            return new nmha(right, up);
        }
    }

    /// <summary>
    /// An axis convention of an exported file: its y axis against a given model direction (right),
    /// its z axis along another (up), x (forward) completing them. hwre gives a model rotation's Euler
    /// angles (about z, then the elevation, then x) as that convention states them, read as a
    /// source's aiming is (SoundSourceGeometryCalculator).
    /// </summary>
    internal class nmha
    {
        // Turns the convention's axes onto the model's directions.
        private readonly AxisAngle toModel;

        public nmha(Point3D right, Point3D up)
        {
            AxisAngle alongRight = AxisAngle.xpck(new Point3D(0, -1, 0), right);
            Point3D turnedUp = alongRight.Apply(new Point3D(0, 0, 1));
            AxisAngle aboutRight = Opposite(turnedUp, up)
                ? new AxisAngle(right, Math.PI)
                : AxisAngle.xpck(turnedUp, up);
            toModel = AxisAngle.xpck(aboutRight, alongRight);
        }

        public EulerAngles hwre(AxisAngle rotation)
        {
            AxisAngle inConvention = AxisAngle.xpck(toModel.xpck(), AxisAngle.xpck(rotation, toModel));
            return new SoundSourceGeometryCalculator().ToEulerAngles(inConvention);
        }

        private static bool Opposite(Point3D a, Point3D b)
        {
            double dot = a.X * b.X + a.Y * b.Y + a.Z * b.Z;
            double lengths = Math.Sqrt((a.X * a.X + a.Y * a.Y + a.Z * a.Z) * (b.X * b.X + b.Y * b.Y + b.Z * b.Z));
            return lengths > 0 && dot / lengths < -1 + 1e-12;
        }
    }
}
