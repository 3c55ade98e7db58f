/// <summary>
/// A rotation given by its unit axis (nbxb) and angle in radians (nbxc), as AxisAngle holds one.
/// </summary>
public interface IExtentBase
{
    Point3D nbxb { get; }

    double nbxc { get; }
}
