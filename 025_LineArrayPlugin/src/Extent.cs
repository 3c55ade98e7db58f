using LineArrayPlugin;

/// <summary>
/// The orientation of a receiver or path node: a turn in space (Rotation) that takes the
/// local directions to the global ones.
/// </summary>
public class Extent
{
    internal Extent(RenderCommand rotation)
    {
        Rotation = rotation;
    }

    public Extent(IExtentBase rotation)
    {
        Guard.NotNull(rotation, "rotation");
        Rotation = new RenderCommand(rotation.nbxb, rotation.nbxc);
    }

    internal RenderCommand Rotation { get; }

    /// <summary>The direction <paramref name="local"/> turned by this orientation.</summary>
    public Point3D Apply(Point3D local)
    {
        return Rotation.Apply(local);
    }
}
