namespace LineArrayPlugin
{
    /// <summary>
    /// A position in model space (metres): X, Y and Z, also read as lghq, lghr and lghs. It is
    /// changed in place, so copies are taken with Clone or qkau.
    /// </summary>
    internal class Vector32
    {
        public Vector32()
        {
        }

        public Vector32(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector32(Vector32 other)
        {
            CopyFrom(other);
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double lghq { get => X; set => X = value; }

        public double lghr { get => Y; set => Y = value; }

        public double lghs { get => Z; set => Z = value; }

        public Vector32 Clone()
        {
            return new Vector32(X, Y, Z);
        }

        public Vector32 qkau()
        {
            return Clone();
        }

        public void CopyFrom(Vector32 other)
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
        }

        public static Vector32 operator +(Vector32 a, Vector32 b)
        {
            return new Vector32(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector32 operator -(Vector32 a, Vector32 b)
        {
            return new Vector32(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector32 operator *(Vector32 a, double factor)
        {
            return new Vector32(a.X * factor, a.Y * factor, a.Z * factor);
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ", " + Z + ")";
        }
    }
}
