/// <summary>
/// A 3-D point of the geometry library: quht is X, quhu is Y and quhv is Z.
/// </summary>
public struct Point3
{
    public double quht;
    public double quhu;
    public double quhv;

    public Point3(double x, double y, double z)
    {
        quht = x;
        quhu = y;
        quhv = z;
    }
}
