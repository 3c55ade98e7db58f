using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A rotation by nbxc radians (right-handed) about the axis nbxb through the origin. xpck
    /// composes two rotations (the second applied first), turns one direction onto another, or
    /// gives the inverse; xpco sets a rotation in place. It converts to 023's RotationAboutPoint.
    /// </summary>
    public class AxisAngle : IExtentBase
    {
        private Vector3 axis;
        private double angle;

        /// <summary>The identity: no turn, about the third axis.</summary>
        public AxisAngle() : this(new Vector3(0, 0, 1), 0)
        {
        }

        public AxisAngle(Vector3 axis, double angle)
        {
            double length = Math.Sqrt(axis.LengthSquared);
            this.axis = length == 0 ? new Vector3(0, 0, 1) : axis * (1 / length);
            this.angle = length == 0 ? 0 : angle;
        }

        public AxisAngle(Point3D axis, double angle) : this(ToVector(axis), angle)
        {
        }

        public AxisAngle(AxisAngle other) : this(other.axis, other.angle)
        {
        }

        /// <summary>The rotation a unit quaternion describes.</summary>
        internal AxisAngle(QuaternionD rotation) : this(FromQuaternion(rotation.W, ToVector(rotation.Vector)))
        {
        }

        /// <summary>The unit axis of the rotation.</summary>
        public Point3D nbxb => new Point3D(axis.X, axis.Y, axis.Z);

        /// <summary>The angle of the rotation, in radians.</summary>
        public double nbxc => angle;

        /// <summary>Sets this rotation to the given one.</summary>
        public void xpco(AxisAngle other)
        {
            axis = other.axis;
            angle = other.angle;
        }

        /// <summary>Follows this rotation by the given one, in place.</summary>
        public void xpcn(AxisAngle then)
        {
            xpco(xpck(then, this));
        }

        /// <summary>The inverse rotation.</summary>
        public AxisAngle xpck()
        {
            return new AxisAngle(axis, -angle);
        }

        /// <summary>The rotation that applies second first and then first.</summary>
        public static AxisAngle xpck(AxisAngle first, AxisAngle second)
        {
            double w1 = Math.Cos(first.angle / 2), s1 = Math.Sin(first.angle / 2);
            double w2 = Math.Cos(second.angle / 2), s2 = Math.Sin(second.angle / 2);
            Vector3 v1 = first.axis * s1, v2 = second.axis * s2;
            double w = w1 * w2 - v1 * v2;
            Vector3 v = v2 * w1 + v1 * w2 + v1.Cross(v2);
            return FromQuaternion(w, v);
        }

        /// <summary>The shortest rotation that turns the direction from onto the direction to.</summary>
        public static AxisAngle xpck(Vector3 from, Vector3 to)
        {
            double lengths = Math.Sqrt(from.LengthSquared * to.LengthSquared);
            if (lengths == 0) return new AxisAngle();
            double cos = Math.Max(-1, Math.Min(1, from * to / lengths));
            Vector3 cross = from.Cross(to);
            if (cross.LengthSquared < 1e-24)
            {
                if (cos > 0) return new AxisAngle();
                // Opposite directions: half a turn about any axis at right angles to them.
                Vector3 other = Math.Abs(from.X) < Math.Abs(from.Z) ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1);
                return new AxisAngle(from.Cross(other), Math.PI);
            }
            return new AxisAngle(cross, Math.Acos(cos));
        }

        public static AxisAngle xpck(Point3D from, Point3D to)
        {
            return xpck(ToVector(from), ToVector(to));
        }

        public static AxisAngle Combine(AxisAngle first, AxisAngle second)
        {
            return xpck(first, second);
        }

        /// <summary>Turns v by this rotation (Rodrigues' formula).</summary>
        public Vector3 Apply(Vector3 v)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return v * c + axis.Cross(v) * s + axis * ((axis * v) * (1 - c));
        }

        /// <summary>Turns the point p by this rotation.</summary>
        public Point3D Apply(Point3D p)
        {
            Vector3 turned = Apply(ToVector(p));
            return new Point3D(turned.X, turned.Y, turned.Z);
        }

        public Point3D xpcl(Point3D p)
        {
            return Apply(p);
        }

        // Component by component (Point3D's own Vector3 constructor swaps the axes).
        private static Vector3 ToVector(Point3D p)
        {
            return new Vector3(p.X, p.Y, p.Z);
        }

        public static implicit operator RotationAboutPoint(AxisAngle rotation)
        {
            return new RotationAboutPoint(rotation.axis, rotation.angle);
        }

        private static AxisAngle FromQuaternion(double w, Vector3 v)
        {
            double sin = Math.Sqrt(v.LengthSquared);
            if (sin < 1e-12) return new AxisAngle();
            return new AxisAngle(v, 2 * Math.Atan2(sin, w));
        }
    }
}
