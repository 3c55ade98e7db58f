using System;

/// <summary>
/// A 3-D vector of the geometry library. The product of two vectors is their dot product;
/// LengthSquared is the squared length.
/// </summary>
public struct Vector3
{
    public double X;
    public double Y;
    public double Z;

    public Vector3(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>
    /// The component with the given index: 0 is X, 1 is Y and 2 is Z.
    /// </summary>
    public double this[int index]
    {
        get
        {
            switch (index)
            {
                case 0:
                    return X;
                case 1:
                    return Y;
                case 2:
                    return Z;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index));
            }
        }
    }

    /// <summary>
    /// The squared length.
    /// </summary>
    public double LengthSquared => this * this;

    /// <summary>
    /// The origin.
    /// </summary>
    public static Vector3 qbyr() => new Vector3(0, 0, 0);

    /// <summary>
    /// The cross product of this vector with the other.
    /// </summary>
    public Vector3 qbyr(Vector3 other) => Cross(other);

    /// <summary>
    /// The same vector with the second component replaced.
    /// </summary>
    public Vector3 qbys(double y) => new Vector3(X, y, Z);

    /// <summary>
    /// This vector with its Z replaced by the given value.
    /// </summary>
    public Vector3 qbyt(double z) => new Vector3(X, Y, z);

    public Vector3 Cross(Vector3 other) =>
        new Vector3(Y * other.Z - Z * other.Y,
                    Z * other.X - X * other.Z,
                    X * other.Y - Y * other.X);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

    public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);

    public static Vector3 operator *(Vector3 a, double f) => new Vector3(a.X * f, a.Y * f, a.Z * f);

    public static Vector3 operator *(double f, Vector3 a) => a * f;

    public static double operator *(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

    public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
}
