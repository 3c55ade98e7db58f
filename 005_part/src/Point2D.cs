using System;

/// <summary>
/// Immutable 2-D point or vector of the drawing library. 002, 010 and 026 call it Point2D; 005
/// calls it Vector2 (a using alias in its files). The product of two points is their dot product.
/// </summary>
public struct Point2D
{
    public Point2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    public double X { get; }

    public double Y { get; }

    // The level view names the coordinates CoordinateX / CoordinateY.
    public double CoordinateX => X;

    public double CoordinateY => Y;

    public double this[int index] => index == 0 ? X : index == 1 ? Y : throw new IndexOutOfRangeException();

    /// <summary>
    /// The origin.
    /// </summary>
    public static Point2D remv() => new Point2D(0, 0);

    /// <summary>
    /// The signed angle in radians that turns a onto b, counter-clockwise positive, in (-π, π].
    /// </summary>
    public static double remv(Point2D a, Point2D b) => Math.Atan2(a.X * b.Y - a.Y * b.X, a * b);

    /// <summary>
    /// The origin (025's name).
    /// </summary>
    public static Point2D Zero() => new Point2D(0, 0);

    /// <summary>
    /// The counter-clockwise angle in radians that turns a onto b, in [0, 2π) (025's name).
    /// </summary>
    public static double Angle(Point2D a, Point2D b)
    {
        var angle = remv(a, b);
        return angle < 0 ? angle + 2 * Math.PI : angle;
    }

    /// <summary>
    /// The distance to the other point (025's name).
    /// </summary>
    public double DistanceTo(Point2D other)
    {
        var d = other - this;
        return Math.Sqrt(d * d);
    }

    // Other names 025 calls the same members by.
    public static Point2D Origin() => remv();

    public static Point2D Empty() => remv();

    /// <summary>This point with X replaced.</summary>
    public Point2D WithX(double x) => new Point2D(x, Y);

    /// <summary>This point with Y replaced.</summary>
    public Point2D WithY(double y) => new Point2D(X, y);

    /// <summary>The unit vector of this direction.</summary>
    public Point2D Normalize() => this / Length;

    /// <summary>The distance from the origin.</summary>
    public double Length => Math.Sqrt(X * X + Y * Y);

    public static Point2D operator +(Point2D a, Point2D b) => new Point2D(a.X + b.X, a.Y + b.Y);

    public static Point2D operator -(Point2D a, Point2D b) => new Point2D(a.X - b.X, a.Y - b.Y);

    public static Point2D operator -(Point2D a) => new Point2D(-a.X, -a.Y);

    public static Point2D operator *(Point2D a, double f) => new Point2D(a.X * f, a.Y * f);

    public static Point2D operator *(double f, Point2D a) => a * f;

    public static Point2D operator /(Point2D a, double f) => new Point2D(a.X / f, a.Y / f);

    public static double operator *(Point2D a, Point2D b) => a.X * b.X + a.Y * b.Y;

    public override string ToString() => "(" + X + ", " + Y + ")";
}

public static class Point2DExtensions
{
    /// <summary>
    /// The unit vector in the direction of v; the zero vector stays zero.
    /// </summary>
    public static Point2D remv(this Point2D v)
    {
        var length = Math.Sqrt(v * v);
        return length == 0 ? v : v / length;
    }
}
