using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An ordered list of corner points; ryte is the count and get_ryte(i) the i-th corner. The copy
/// constructor copies the points. 002 calls it PointSequence.
/// </summary>
public class PolygonData : IReadOnlyList<Point2D>
{
    private readonly List<Point2D> points;

    public PolygonData(IEnumerable<Point2D> points)
    {
        this.points = new List<Point2D>(points);
    }

    public PolygonData(PolygonData other) : this(other.points)
    {
    }

    public int ryte => points.Count;

    public Point2D get_ryte(int index) => points[index];

    public int Count => points.Count;

    public Point2D this[int index] => points[index];

    public IEnumerator<Point2D> GetEnumerator() => points.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
