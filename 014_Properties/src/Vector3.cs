using System;

/// <summary>
/// A 3-D vector of the geometry library: quht is X, quhu is Y and quhv is Z. The product of two
/// vectors is their dot product; quhx is the squared length.
/// </summary>
public struct Vector3
{
    public double quht;
    public double quhu;
    public double quhv;

    public Vector3(double x, double y, double z)
    {
        quht = x;
        quhu = y;
        quhv = z;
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
                    return quht;
                case 1:
                    return quhu;
                case 2:
                    return quhv;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index));
            }
        }
    }

    /// <summary>
    /// The squared length.
    /// </summary>
    public double quhx => this * this;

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
    public Vector3 qbys(double y) => new Vector3(quht, y, quhv);

    /// <summary>
    /// This vector with its Z replaced by the given value.
    /// </summary>
    public Vector3 qbyt(double z) => new Vector3(quht, quhu, z);

    public Vector3 Cross(Vector3 other) =>
        new Vector3(quhu * other.quhv - quhv * other.quhu,
                    quhv * other.quht - quht * other.quhv,
                    quht * other.quhu - quhu * other.quht);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.quht + b.quht, a.quhu + b.quhu, a.quhv + b.quhv);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.quht - b.quht, a.quhu - b.quhu, a.quhv - b.quhv);

    public static Vector3 operator -(Vector3 a) => new Vector3(-a.quht, -a.quhu, -a.quhv);

    public static Vector3 operator *(Vector3 a, double f) => new Vector3(a.quht * f, a.quhu * f, a.quhv * f);

    public static Vector3 operator *(double f, Vector3 a) => a * f;

    public static double operator *(Vector3 a, Vector3 b) => a.quht * b.quht + a.quhu * b.quhu + a.quhv * b.quhv;

    public override string ToString() => "(" + quht + ", " + quhu + ", " + quhv + ")";
}
