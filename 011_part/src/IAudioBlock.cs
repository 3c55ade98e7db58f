/// <summary>
/// A point or offset in 3-D space with components 0, 1 and 2 (x, y, z); the wireframe shapes
/// hold their points in it. Despite its name it is a class, since the shapes add, subtract and
/// scale it with operators.
/// </summary>
public class IAudioBlock
{
    private readonly double[] components = new double[3];

    public IAudioBlock()
    {
    }

    public IAudioBlock(double x, double y, double z)
    {
        components[0] = x;
        components[1] = y;
        components[2] = z;
    }

    public double this[int index]
    {
        get { return components[index]; }
        set { components[index] = value; }
    }

    public static IAudioBlock operator +(IAudioBlock a, IAudioBlock b)
    {
        return new IAudioBlock(a[0] + b[0], a[1] + b[1], a[2] + b[2]);
    }

    public static IAudioBlock operator -(IAudioBlock a, IAudioBlock b)
    {
        return new IAudioBlock(a[0] - b[0], a[1] - b[1], a[2] - b[2]);
    }

    public static IAudioBlock operator *(IAudioBlock a, double factor)
    {
        return new IAudioBlock(a[0] * factor, a[1] * factor, a[2] * factor);
    }
}
