/*
 * A mutable 2-D point with an optional text label. The arithmetic operators and copy helpers act
 * only on the coordinates and build or fill points without the label.
 */
using System;


public class LabeledPoint2D
{
    double x;
    double y;
    string label;

    public LabeledPoint2D(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public LabeledPoint2D(double x, double y, string label)
        : this(x, y)
    {
        this.label = label;
    }
    
    public LabeledPoint2D()
        : this(0, 0)
    {
    }


    public double X
    {
        get { return x; }
        set { x = value; }
    }

    public double Y
    {
        get { return y; }
        set { y = value; }
    }

    public string Label
    {
        get { return label; }
        set { label = value; }
    }

    /// <summary>
    /// Returns a copy of this point's coordinates.
    /// </summary>
    public LabeledPoint2D Clone()
    {
        // The label is not passed on, so the clone's Label is null.
        return new LabeledPoint2D(x, y);
    }

    /// <summary>
    /// Copies this point's coordinates into the given one.
    /// </summary>
    public void CopyTo(LabeledPoint2D p)
    {
        // Throws NullReferenceException if p is null, and p keeps its own label.
        p.X = x;
        p.Y = y;
    }

    public void CopyFrom(LabeledPoint2D p)
    {
        x = p.X;
        y = p.Y;
    }

    public override string ToString()
    {
        // F2 rounds to two decimals with the current culture's separator, so (3.14159, -2) gives
        // X=3.14, Y=-2.00. The label is not printed.
        return String.Format("X={0:F2}, Y={1:F2}", X, Y);
    }

    public static LabeledPoint2D operator *(LabeledPoint2D p, Double f)
    {
        return new LabeledPoint2D(p.X * f, p.Y * f);
    }
    public static LabeledPoint2D operator +(LabeledPoint2D p1, LabeledPoint2D p2)
    {
        return new LabeledPoint2D(p1.X + p2.X, p1.Y + p2.Y);
    }
    /// <summary>
    /// Division by zero follows double rules and gives infinities or NaN rather than an exception.
    /// </summary>
    public static LabeledPoint2D operator /(LabeledPoint2D p, Double f)
    {
        return new LabeledPoint2D(p.X / f, p.Y / f);
    }
    public static LabeledPoint2D operator -(LabeledPoint2D p1, LabeledPoint2D p2)
    {
        return new LabeledPoint2D(p1.X - p2.X, p1.Y - p2.Y);
    }
}
