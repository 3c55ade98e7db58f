using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A point in the model's 3-D space (X, Y in the horizontal plane, Z the height), as the
    /// contour, mapping and placement code hands it on. lghq/lghr/lghs are X/Y/Z.
    /// </summary>
    public class ArrayPosition
    {
        public ArrayPosition(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double lghq => X;

        public double lghr => Y;

        public double lghs => Z;

        public double DistanceTo(ArrayPosition other)
        {
            double dx = X - other.X, dy = Y - other.Y, dz = Z - other.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ", " + Z + ")";
        }
    }
}
