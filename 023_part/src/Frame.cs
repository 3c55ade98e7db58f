using System;
using Vector2 = Point2D;

/// <summary>
/// The plane through a point spanned by two directions.
/// </summary>
public class Plane
{
    public Plane(Vector3 point, Vector3 first, Vector3 second)
    {
        Point = point;
        First = first;
        Second = second;
    }

    public Vector3 Point { get; }

    public Vector3 First { get; }

    public Vector3 Second { get; }

    /// <summary>
    /// First crossed with Second.
    /// </summary>
    public Vector3 Normal => First.Cross(Second);
}

/// <summary>
/// 2-D coordinates in a plane: the origin, the x axis along the given direction (laid into the
/// plane) and the y axis at right angles to it, towards the plane's first direction. sojr maps a
/// point between the two.
/// </summary>
public class Frame
{
    private readonly Vector3 origin;
    private readonly Vector3 xAxis;
    private readonly Vector3 yAxis;

    public Frame(Plane plane, Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        Vector3 normal = Unit(plane.Normal);
        xAxis = Unit(direction - (direction * normal) * normal);
        yAxis = xAxis.Cross(normal);
    }

    /// <summary>
    /// The point's coordinates in the frame.
    /// </summary>
    public Vector2 sojr(Vector3 point)
    {
        Vector3 offset = point - origin;
        return new Vector2(offset * xAxis, offset * yAxis);
    }

    /// <summary>
    /// The point at the given frame coordinates.
    /// </summary>
    public Vector3 sojr(Vector2 point) => origin + point.X * xAxis + point.Y * yAxis;

    private static Vector3 Unit(Vector3 v)
    {
        double length = Math.Sqrt(v.LengthSquared);
        if (length == 0)
        {
            throw new ArgumentException("A frame needs a plane and a direction that are not degenerate.");
        }

        return v * (1 / length);
    }
}
