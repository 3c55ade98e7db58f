using System;

/// <summary>
/// A node's placement: a rotation by chsv.pvkp radians about the origin, then a shift by
/// chsv.dqde. utvi maps a local point out to the parent space and utvh(point) maps it back; utvh()
/// copies the transform and utvh(parent, child) composes two. pnhg fires when the placement
/// changes. 026 calls it NodeScope (Clone for utvh), 002 Viewport.
/// </summary>
public class Bounds
{
    public Bounds() : this(new Point2D(0, 0), 0)
    {
    }

    public Bounds(Point2D offset, double angle)
    {
        chsv = new ScopePlacement(this, offset, angle);
    }

    public event Action pnhg;

    public ScopePlacement chsv { get; }

    public Point2D utvi(Point2D point)
    {
        double cos = Math.Cos(chsv.pvkp), sin = Math.Sin(chsv.pvkp);
        return new Point2D(cos * point.X - sin * point.Y, sin * point.X + cos * point.Y) + chsv.dqde;
    }

    public Point2D utvh(Point2D point)
    {
        var p = point - chsv.dqde;
        double cos = Math.Cos(chsv.pvkp), sin = Math.Sin(chsv.pvkp);
        return new Point2D(cos * p.X + sin * p.Y, -sin * p.X + cos * p.Y);
    }

    public Bounds utvh() => new Bounds(chsv.dqde, chsv.pvkp);

    public static Bounds utvh(Bounds parent, Bounds child) =>
        new Bounds(parent.utvi(child.chsv.dqde), parent.chsv.pvkp + child.chsv.pvkp);

    public Bounds Clone() => utvh();

    public static Bounds Clone(Bounds parent, Bounds child) => utvh(parent, child);

    internal void RaiseChanged() => EventHelper.Raise(pnhg);
}

/// <summary>
/// The offset (dqde) and rotation angle in radians (pvkp) of a Bounds; setting either raises the
/// owner's pnhg.
/// </summary>
public class ScopePlacement
{
    private readonly Bounds owner;
    private Point2D offset;
    private double angle;

    internal ScopePlacement(Bounds owner, Point2D offset, double angle)
    {
        this.owner = owner;
        this.offset = offset;
        this.angle = angle;
    }

    public Point2D dqde
    {
        get => offset;
        set
        {
            offset = value;
            owner.RaiseChanged();
        }
    }

    public double pvkp
    {
        get => angle;
        set
        {
            angle = value;
            owner.RaiseChanged();
        }
    }
}
