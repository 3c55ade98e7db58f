using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A rotation as a unit quaternion: the scalar part W and the vector part Vector (X, Y, Z).
    /// </summary>
    internal struct QuaternionD
    {
        public QuaternionD(double w, double x, double y, double z)
        {
            W = w;
            Vector = new Point3D(x, y, z);
        }

        public double W { get; }

        public Point3D Vector { get; }

        /// <summary>The quaternion of a turn by angle (radians) about the unit axis.</summary>
        public static QuaternionD FromAxisAngle(AxisAngle rotation)
        {
            double half = rotation.nbxc / 2;
            double sin = Math.Sin(half);
            Point3D axis = rotation.nbxb;
            return new QuaternionD(Math.Cos(half), axis.X * sin, axis.Y * sin, axis.Z * sin);
        }
    }

    /// <summary>
    /// A turn of a frame as the plugins' position and orientation are read and the system
    /// geometry composes it: made from an AxisAngle or a frame's rotation, read back as an
    /// AxisAngle or as its quaternion (Orientation).
    /// </summary>
    internal sealed class IDrawable
    {
        private readonly AxisAngle rotation;

        public IDrawable(AxisAngle rotation)
        {
            this.rotation = new AxisAngle(rotation);
        }

        public QuaternionD Orientation => QuaternionD.FromAxisAngle(rotation);

        public static implicit operator IDrawable(AxisAngle rotation)
        {
            return new IDrawable(rotation);
        }

        public static implicit operator IDrawable(DefaultSolver.SolverRotation rotation)
        {
            return new IDrawable(rotation.Value);
        }

        public static implicit operator AxisAngle(IDrawable drawable)
        {
            return new AxisAngle(drawable.rotation);
        }
    }
}
