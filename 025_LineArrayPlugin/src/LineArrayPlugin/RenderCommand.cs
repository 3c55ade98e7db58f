using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A turn in space about an axis through the origin (RotationAxis, a unit vector, and
    /// RotationAngle in radians, counter-clockwise looking down the axis). Apply turns a point;
    /// Append adds another turn after this one; Between gives the turn that takes one direction
    /// onto another. Kept as a unit quaternion.
    /// </summary>
    internal class RenderCommand
    {
        private double w;
        private double x;
        private double y;
        private double z;

        public RenderCommand(Point3D axis, double angle)
        {
            double length = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            if (length == 0.0)
            {
                w = 1.0;
                return;
            }

            double s = Math.Sin(angle / 2) / length;
            w = Math.Cos(angle / 2);
            x = axis.X * s;
            y = axis.Y * s;
            z = axis.Z * s;
        }

        private RenderCommand(double w, double x, double y, double z)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>The unit axis of the turn (the z axis for no turn).</summary>
        public Point3D RotationAxis
        {
            get
            {
                double s = Math.Sqrt(x * x + y * y + z * z);
                return s < 1e-12 ? new Point3D(0, 0, 1) : new Point3D(x / s, y / s, z / s);
            }
        }

        /// <summary>The angle of the turn in radians, in [0, 2π).</summary>
        public double RotationAngle => 2 * Math.Atan2(Math.Sqrt(x * x + y * y + z * z), w);

        /// <summary>The point turned.</summary>
        public Point3D Apply(Point3D p)
        {
            // v' = v + 2w (q x v) + 2 q x (q x v), q the vector part.
            double cx = y * p.Z - z * p.Y;
            double cy = z * p.X - x * p.Z;
            double cz = x * p.Y - y * p.X;
            double ccx = y * cz - z * cy;
            double ccy = z * cx - x * cz;
            double ccz = x * cy - y * cx;
            return new Point3D(p.X + 2 * (w * cx + ccx), p.Y + 2 * (w * cy + ccy), p.Z + 2 * (w * cz + ccz));
        }

        /// <summary>Makes this the turn of this one followed by the other.</summary>
        public void Append(RenderCommand other)
        {
            // other * this
            double nw = other.w * w - other.x * x - other.y * y - other.z * z;
            double nx = other.w * x + other.x * w + other.y * z - other.z * y;
            double ny = other.w * y - other.x * z + other.y * w + other.z * x;
            double nz = other.w * z + other.x * y - other.y * x + other.z * w;
            double n = Math.Sqrt(nw * nw + nx * nx + ny * ny + nz * nz);
            w = nw / n;
            x = nx / n;
            y = ny / n;
            z = nz / n;
        }

        /// <summary>The shortest turn that takes direction from onto direction to.</summary>
        public static RenderCommand Between(Point3D from, Point3D to)
        {
            double fl = Math.Sqrt(from.X * from.X + from.Y * from.Y + from.Z * from.Z);
            double tl = Math.Sqrt(to.X * to.X + to.Y * to.Y + to.Z * to.Z);
            if (fl == 0.0 || tl == 0.0)
            {
                return new RenderCommand(1, 0, 0, 0);
            }

            double dot = (from.X * to.X + from.Y * to.Y + from.Z * to.Z) / (fl * tl);
            Point3D axis = new Point3D(from.Y * to.Z - from.Z * to.Y, from.Z * to.X - from.X * to.Z, from.X * to.Y - from.Y * to.X);
            double cross = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z) / (fl * tl);
            if (cross < 1e-12)
            {
                if (dot > 0)
                {
                    return new RenderCommand(1, 0, 0, 0);
                }

                // Opposite directions: half a turn about any axis at right angles to them.
                axis = Math.Abs(from.X) < Math.Abs(from.Z) ? new Point3D(0, -from.Z, from.Y) : new Point3D(-from.Y, from.X, 0);
            }

            return new RenderCommand(axis, Math.Atan2(cross, dot));
        }
    }
}
