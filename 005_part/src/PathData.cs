using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A box that can be moved: siwj is the minimum corner and siwk the maximum one, lwbq the width and
/// lwbr the height. uudi sets both corners and raises vdjl (seen through ExtentBox as AreaChanged).
/// </summary>
public class PathData : ExtentBox
{
    private Point2D min;
    private Point2D max;

    public PathData(Point2D first, Point2D second)
    {
        Set(first, second);
    }

    /// <summary>
    /// The box around the given points.
    /// </summary>
    public PathData(IEnumerable<Point2D> points)
    {
        var list = points.ToList();
        Set(new Point2D(list.Min(p => p.X), list.Min(p => p.Y)), new Point2D(list.Max(p => p.X), list.Max(p => p.Y)));
    }

    public event Action vdjl;

    event Action ExtentBox.AreaChanged
    {
        add { vdjl += value; }
        remove { vdjl -= value; }
    }

    public Point2D siwj => min;

    public Point2D siwk => max;

    public double lwbq => max.X - min.X;

    public double lwbr => max.Y - min.Y;

    public void uudi(Point2D first, Point2D second)
    {
        Set(first, second);
        EventHelper.Raise(vdjl);
    }

    private void Set(Point2D first, Point2D second)
    {
        min = new Point2D(Math.Min(first.X, second.X), Math.Min(first.Y, second.Y));
        max = new Point2D(Math.Max(first.X, second.X), Math.Max(first.Y, second.Y));
    }
}

/// <summary>
/// A visible area that reports when it changes.
/// </summary>
public interface ExtentBox
{
    event Action AreaChanged;
}
