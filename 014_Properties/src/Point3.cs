/// <summary>
/// A 3-D point of the geometry library.
/// </summary>
public struct Point3
{
    public double X;
    public double Y;
    public double Z;

    public Point3(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }
}
