using System;
using System.Collections.Generic;

/// <summary>
/// A rotation by an angle (radians, right-handed) about an axis through the origin, kept as a
/// rotation matrix.
/// </summary>
public class RotationAboutPoint
{
    private readonly double[] m = new double[9];

    public RotationAboutPoint(Vector3 axis, double angle)
    {
        double length = Math.Sqrt(axis.LengthSquared);
        if (length == 0)
        {
            m[0] = m[4] = m[8] = 1;
            return;
        }

        double x = axis.X / length, y = axis.Y / length, z = axis.Z / length;
        double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
        m[0] = t * x * x + c; m[1] = t * x * y - s * z; m[2] = t * x * z + s * y;
        m[3] = t * x * y + s * z; m[4] = t * y * y + c; m[5] = t * y * z - s * x;
        m[6] = t * x * z - s * y; m[7] = t * y * z + s * x; m[8] = t * z * z + c;
    }

    public RotationAboutPoint(RotationAboutPoint other)
    {
        Array.Copy(other.m, m, 9);
    }

    private RotationAboutPoint()
    {
    }

    /// <summary>
    /// The rotation that applies second first and then first.
    /// </summary>
    public static RotationAboutPoint xpck(RotationAboutPoint first, RotationAboutPoint second)
    {
        var result = new RotationAboutPoint();
        for (int row = 0; row < 3; row++)
        {
            for (int column = 0; column < 3; column++)
            {
                result.m[row * 3 + column] = first.m[row * 3] * second.m[column]
                                             + first.m[row * 3 + 1] * second.m[3 + column]
                                             + first.m[row * 3 + 2] * second.m[6 + column];
            }
        }

        return result;
    }

    /// <summary>
    /// The matrix entry in the given row and column.
    /// </summary>
    internal double this[int row, int column] => m[row * 3 + column];

    internal Vector3 Apply(Vector3 v) =>
        new Vector3(m[0] * v.X + m[1] * v.Y + m[2] * v.Z,
                    m[3] * v.X + m[4] * v.Y + m[5] * v.Z,
                    m[6] * v.X + m[7] * v.Y + m[8] * v.Z);
}

/// <summary>
/// The shift part of a transform.
/// </summary>
public class ScaleStep
{
    public ScaleStep(Vector3 offset)
    {
        Offset = offset;
    }

    public ScaleStep(ScaleStep other) : this(other.Offset)
    {
    }

    public Vector3 Offset { get; }
}

/// <summary>
/// Places a peg from the one before it: a shift in the previous peg's coordinates.
/// </summary>
public class TranslationStep
{
    public TranslationStep(Vector3 offset)
    {
        Offset = offset;
    }

    public Vector3 Offset { get; }
}

/// <summary>
/// Turns a peg and the pegs after it.
/// </summary>
public class RotationStep
{
    public RotationStep(RotationAboutPoint rotation)
    {
        Rotation = rotation;
    }

    public RotationAboutPoint Rotation { get; }
}

/// <summary>
/// Places a circuit: a point p goes to mtgm(p) + mtgl.
/// </summary>
public class AffineTransform
{
    public AffineTransform(RotationAboutPoint rotation, ScaleStep shift)
    {
        mtgm = rotation;
        mtgl = shift;
    }

    /// <summary>
    /// The rotation part.
    /// </summary>
    public RotationAboutPoint mtgm { get; }

    /// <summary>
    /// The shift part.
    /// </summary>
    public ScaleStep mtgl { get; }

    public Vector3 wdlw(Vector3 point) => mtgm.Apply(point) + mtgl.Offset;
}

/// <summary>
/// Chains the steps from a circuit's transform down to a peg: each step added (twvr) acts in the
/// coordinates that the steps before it give, and twvr() takes the last step off again. wdlw maps
/// a point from the coordinates of the last step to the world.
/// </summary>
public class TransformAccumulator
{
    private readonly List<RotationAboutPoint> rotations = new List<RotationAboutPoint>();
    private readonly List<Vector3> shifts = new List<Vector3>();

    /// <summary>
    /// The path's own transform heads a chain: pushing it starts a new chain, so an accumulator
    /// reused for the next head does not stack the first head's steps under it.
    /// </summary>
    public void twvr(AffineTransform transform)
    {
        rotations.Clear();
        shifts.Clear();
        Push(transform.mtgm, transform.mtgl.Offset);
    }

    public void twvr(TranslationStep step) => Push(new RotationAboutPoint(new Vector3(), 0), step.Offset);

    public void twvr(RotationStep step) => Push(step.Rotation, new Vector3());

    /// <summary>
    /// Takes the last step off.
    /// </summary>
    public void twvr()
    {
        if (rotations.Count > 0)
        {
            rotations.RemoveAt(rotations.Count - 1);
            shifts.RemoveAt(shifts.Count - 1);
        }
    }

    public Vector3 wdlw(Vector3 point)
    {
        if (rotations.Count == 0)
        {
            return point;
        }

        return rotations[rotations.Count - 1].Apply(point) + shifts[shifts.Count - 1];
    }

    private void Push(RotationAboutPoint rotation, Vector3 shift)
    {
        if (rotations.Count == 0)
        {
            rotations.Add(rotation);
            shifts.Add(shift);
            return;
        }

        // The whole chain so far applied to the new step: (R, t) then (r, s) gives (R r, R s + t).
        var last = rotations[rotations.Count - 1];
        rotations.Add(RotationAboutPoint.xpck(last, rotation));
        shifts.Add(last.Apply(shift) + shifts[shifts.Count - 1]);
    }
}

public static class AngleMath
{
    /// <summary>
    /// The rotation as angles in radians about z, then y, then x (yaw, pitch, roll); yaw is the
    /// heading of the rotated x axis in the x-y plane.
    /// </summary>
    public static Tuple<double, double, double> fmeg(RotationAboutPoint rotation)
    {
        double yaw = Math.Atan2(rotation[1, 0], rotation[0, 0]);
        double pitch = Math.Asin(Math.Max(-1, Math.Min(1, -rotation[2, 0])));
        double roll = Math.Atan2(rotation[2, 1], rotation[2, 2]);
        return Tuple.Create(yaw, pitch, roll);
    }

    /// <summary>
    /// The turn about the origin (pvkp, radians in (−π, π], counter-clockwise positive) that takes
    /// the direction of from onto the direction of to.
    /// </summary>
    public static ScopePlacement idbx(Point2D from, Point2D to)
    {
        double angle = Math.Atan2(to.Y, to.X) - Math.Atan2(from.Y, from.X);
        if (angle > Math.PI)
        {
            angle -= 2 * Math.PI;
        }
        else if (angle <= -Math.PI)
        {
            angle += 2 * Math.PI;
        }

        return new Bounds(new Point2D(0, 0), angle).chsv;
    }
}
