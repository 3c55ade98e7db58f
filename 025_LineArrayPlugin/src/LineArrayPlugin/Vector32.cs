namespace LineArrayPlugin
{
    /// <summary>
    /// A position in model space (metres): X, Y and Z, also read as lghq, lghr and lghs. It is
    /// changed in place, so copies are taken with Clone or qkau.
    /// </summary>
    public class Vector32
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

        public Vector32(IEdgeRef point)
            : this(point.X, point.Y, point.Z)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double lghq { get => X; set => X = value; }

        public double lghr { get => Y; set => Y = value; }

        public double lghs { get => Z; set => Z = value; }

        /// <summary>X, Y and Z as a line array's layout settings read and write them.</summary>
        public double Top { get => X; set => X = value; }

        public double Bottom { get => Y; set => Y = value; }

        public double Left { get => Z; set => Z = value; }

        /// <summary>X and Y as the outline builders take them (GetOutlines).</summary>
        public double ScaleX => X;

        public double ScaleY => Y;

        public double DistanceTo(Vector32 other)
        {
            double dx = X - other.X, dy = Y - other.Y, dz = Z - other.Z;
            return System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public Vector32 Clone()
        {
            return new Vector32(X, Y, Z);
        }

        /// <summary>The position as it stands now, as an engine-frame point.</summary>
        public IEdgeRef qkau()
        {
            return new IEdgeRef(X, Y, Z);
        }

        /// <summary>The position as the views' point (IPosition).</summary>
        public Point3D Convert()
        {
            return new Point3D(X, Y, Z);
        }

        /// <summary>A position from the views' point (IPosition).</summary>
        public static Vector32 Convert(Point3D point)
        {
            return new Vector32(point.X, point.Y, point.Z);
        }

        /// <summary>Copies this position onto the target.</summary>
        public void qkau(Vector32 target)
        {
            target.CopyFrom(this);
        }

        public static implicit operator Vector32(IEdgeRef point)
        {
            return new Vector32(point);
        }

        /// <summary>The position as it stands now (qkau), where a location is taken.</summary>
        public static implicit operator IEdgeRef(Vector32 position)
        {
            return position.qkau();
        }

        /// <summary>Reads X, Y and Z under the key (kept as they are when not stored).</summary>
        public void Load(SourceTarget store, string key)
        {
            X = ArchiveValues.Exchange(store, key, "X", X);
            Y = ArchiveValues.Exchange(store, key, "Y", Y);
            Z = ArchiveValues.Exchange(store, key, "Z", Z);
        }

        /// <summary>Stores X, Y and Z under the key.</summary>
        public void Save(SourceTarget store, string key)
        {
            ArchiveValues.Exchange(store, key, "X", X);
            ArchiveValues.Exchange(store, key, "Y", Y);
            ArchiveValues.Exchange(store, key, "Z", Z);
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
