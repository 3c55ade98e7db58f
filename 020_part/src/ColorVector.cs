using System;

/// <summary>
/// A 3-D vector (positions, directions and normals of the 3-D scene). qbyr() gives the unit vector
/// of the same direction, qbyr(other) the cross product; the product of two vectors is their dot
/// product.
/// </summary>
public struct ColorVector
{
    public ColorVector(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public double X { get; private set; }

    public double Y { get; private set; }

    public double Z { get; private set; }

    public double Length
    {
        get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
    }

    public ColorVector qbyr()
    {
        double length = Length;
        return new ColorVector(X / length, Y / length, Z / length);
    }

    public ColorVector qbyr(ColorVector other)
    {
        return new ColorVector(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
    }

    public static ColorVector operator +(ColorVector a, ColorVector b)
    {
        return new ColorVector(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    }

    public static ColorVector operator -(ColorVector a, ColorVector b)
    {
        return new ColorVector(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    public static ColorVector operator *(ColorVector a, double factor)
    {
        return new ColorVector(a.X * factor, a.Y * factor, a.Z * factor);
    }

    public static ColorVector operator *(double factor, ColorVector a)
    {
        return a * factor;
    }

    public static double operator *(ColorVector a, ColorVector b)
    {
        return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    }

    public override string ToString()
    {
        return "(" + X + ", " + Y + ", " + Z + ")";
    }
}
