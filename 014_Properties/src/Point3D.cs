using System;

/// <summary>
/// Represents a point or a vector.
/// </summary>
public class Point3D : Spatial
{

    private double x;
    private double y;
    private double z;

    private string name;

    #region Init

    /// <summary>
    /// Creates a new triple at the origin.
    /// </summary>
    public Point3D() : this(0, 0, 0)
    {

    }

    /// <summary>
    /// Creates a new triple with the values of the given vector.
    /// </summary>
    /// <param name="vector">The vector to use.</param>
    public Point3D(Vector3 vector) : this(-vector[1], vector[0], vector[2])
    {

    }
    /// <summary>
    /// The axes are swapped, with X = -vector[1] and Y = vector[0]. A vector (1, 2, 3) gives X=-2,
    /// Y=1, Z=3, and ToVector3 turns that back into (1, 2, 3).
    /// </summary>
    public Point3D(Vector3 vector, string name) : this(-vector[1], vector[0], vector[2], name)
    {
    }

    /// <summary>
    /// Creates a new triple with the given values.
    /// </summary>
    /// <param name="x">The x value.</param>
    /// <param name="y">The y value.</param>
    /// <param name="z">The z value.</param>
    public Point3D(double x, double y, double z)
    {
        // Name stays null here. Only the constructors that take a name set it.
        this.x = x;
        this.y = y;
        this.z = z;
    }
    public Point3D(double x, double y, double z, string name) : this(x, y, z)
    {
        this.Name = name;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Set only by constructors. Clone, CopyTo, CopyFrom and the operators do not carry it, so
    /// their results or targets keep a null or old name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
        private set
        {
            name = value;
        }
    }

    public double X
    {
        get
        {
            return x;
        }
        set
        {
            x = value;
        }
    }
    public double Y
    {
        get
        {
            return y;
        }
        set
        {
            y = value;
        }
    }
    public double Z
    {
        get
        {
            return z;
        }
        set
        {
            z = value;
        }
    }

    #endregion

    /// <summary>
    /// Clones this triple.
    /// </summary>
    /// <returns>The clone.</returns>
    public Point3D Clone()
    {
        return new Point3D(x, y, z);
    }

    /// <summary>
    /// Copies the stuff from this object to the target object. The target object is changed.
    /// </summary>
    /// <param name="target">Target object.</param>
    public void CopyTo(Point3D target)
    {
        target.x = x;
        target.y = y;
        target.z = z;
    }

    /// <summary>
    /// Copies the stuff from the source object to this object. This object is changed.
    /// </summary>
    /// <param name="source">Source object.</param>
    public void CopyFrom(Point3D source)
    {
        x = source.x;
        y = source.y;
        z = source.z;
    }

    /// <summary>
    /// Converts the values to a vector.
    /// </summary>
    /// <returns>Converted point.</returns>
    public Vector3 ToVector3()
    {
        // This is the inverse of the axis swap in the Vector3 constructors.
        return new Vector3(y, -x, z);
    }
    /// <summary>
    /// Converts the values to a point.
    /// </summary>
    /// <returns>Converted point.</returns>
    public Point3 ToPoint3()
    {
        // No axis swap here, unlike ToVector3.
        return new Point3(this.X, this.Y, this.Z);
    }

    /// <summary>
    /// Returns a string representation of this object.
    /// </summary>
    /// <returns>String representation of this object.</returns>
    public override string ToString()
    {
        // Formatting uses the current culture, so the decimal separator can vary.
        return string.Format("X={0:F2}, Y={1:F2}, Z={2:F2}", x, y, z);
    }

    /// <summary>
    /// Multiplies the double triple with a factor and return a new triple.
    /// </summary>
    /// <param name="f">Factor to use.</param>
    /// <returns>New triple with the values of the source triple multiplied by f.</returns>
    public static Point3D operator *(Point3D p, double f)
    {
        return new Point3D(p.X * f, p.Y * f, p.Z * f);
    }

    /// <summary>
    /// Adds one double triple to another double triple and returns a new double triple.
    /// </summary>
    /// <param name="p1">First double triple.</param>
    /// <param name="p2">Second double triple.</param>
    /// <returns>New double triple with the values of p1 added to p2.</returns>
    public static Point3D operator +(Point3D p1, Point3D p2)
    {
        return new Point3D(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);
    }

    /// <summary>
    /// Divides the double triple by a factor and return a new triple.
    /// </summary>
    /// <param name="f">Factor to use.</param>
    /// <returns>New triple with the values of the source triple divided by f.</returns>
    public static Point3D operator /(Point3D p, double f)
    {
        // Division by zero follows floating-point rules and yields infinity or NaN instead of
        // throwing.
        return new Point3D(p.X / f, p.Y / f, p.Z / f);
    }

    /// <summary>
    /// Subtracts one double triple to another double triple and returns a new double triple.
    /// </summary>
    /// <param name="p1">First double triple.</param>
    /// <param name="p2">Second double triple.</param>
    /// <returns>New double triple with the values of p1 subtracted to p2.</returns>
    public static Point3D operator -(Point3D p1, Point3D p2)
    {
        return new Point3D(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
    }

    /// <summary>
    /// Reads the point from the given settings store.
    /// </summary>
    /// <param name="store">Store to get the data from.</param>
    /// <param name="key">Key of the point.</param>
    public void Load(SettingsStore store, string key)
    {
        // The sub-keys X, Y and Z must match Save. The current value is passed in each call.
        X = PropertyBinder.spav(store, key, "X", this.X);
        Y = PropertyBinder.spav(store, key, "Y", this.Y);
        Z = PropertyBinder.spav(store, key, "Z", this.Z);
    }

    /// <summary>
    /// Writes the point to the given settings store.
    /// </summary>
    /// <param name="store">Store to write the data to.</param>
    /// <param name="key">Key of the point.</param>
    public void Save(SettingsStore store, string key)
    {
        PropertyBinder.Write(store, key, "X", this.X);
        PropertyBinder.Write(store, key, "Y", this.Y);
        PropertyBinder.Write(store, key, "Z", this.Z);
    }

    public static Point3D FromPoint3(Point3 point)
    {
        // The components are passed in the order X, Y, Z with no axis swap, matching
        // ToPoint3.
        return new Point3D(point.X, point.Y, point.Z);
    }

    public Point3D(Point3D other) : this(other.X, other.Y, other.Z)
    {
    }

    /// <summary>A new point with this one's X and Y and the given Z.</summary>
    public Point3D WithZ(double z)
    {
        return new Point3D(X, Y, z);
    }

    /// <summary>The squared length.</summary>
    public double LengthSquared => x * x + y * y + z * z;

    public double Length => Math.Sqrt(LengthSquared);

    /// <summary>The distance from the origin (the length).</summary>
    public double Distance => Length;

    /// <summary>The component by index: 0 = X, 1 = Y, 2 = Z.</summary>
    public double get_quhw(int index)
    {
        switch (index)
        {
            case 0: return x;
            case 1: return y;
            case 2: return z;
            default: throw new ArgumentOutOfRangeException("index");
        }
    }

    public double get_Component(int index) => get_quhw(index);

    /// <summary>The origin.</summary>
    public static Point3D qbyr() => new Point3D();

    public static Point3D Origin() => new Point3D();

    public static Point3D Zero() => new Point3D();

    /// <summary>The cross product this × other.</summary>
    public Point3D qbyr(Point3D other) =>
        new Point3D(y * other.z - z * other.y, z * other.x - x * other.z, x * other.y - y * other.x);

    /// <summary>A copy with another Y.</summary>
    public Point3D qbys(double newY) => new Point3D(x, newY, z);

    /// <summary>A copy with another Z.</summary>
    public Point3D qbyt(double newZ) => new Point3D(x, y, newZ);

    public static Point3D operator -(Point3D p) => new Point3D(-p.X, -p.Y, -p.Z);

    /// <summary>The dot product.</summary>
    public static double operator *(Point3D a, Point3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
}
