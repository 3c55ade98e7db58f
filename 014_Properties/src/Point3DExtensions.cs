/// <summary>
/// The unit vector of a point taken as a vector (025 calls it v.qbyr(), beside the static
/// Point3D.qbyr() origin).
/// </summary>
public static class Point3DExtensions
{
    public static Point3D qbyr(this Point3D v)
    {
        double length = v.Length;
        return length == 0 ? new Point3D() : v / length;
    }

    /// <summary>The unit vector (the same as qbyr()).</summary>
    public static Point3D Normalized(this Point3D v)
    {
        return v.qbyr();
    }
}
