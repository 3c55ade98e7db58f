namespace ssogw
{
    /// <summary>
    /// The splay boxes, position and rotation of a source as the optimizer's variable factory gets
    /// them (sssogi's placement sources, which no caller reads a member of yet), as
    /// OrientationSource is its aiming.
    /// </summary>
    internal class SplayBoxSource : sssogi.ISplayBoxSource
    {
    }

    internal class PositionSource : sssogi.IPositionSource
    {
    }

    internal class RotationSource : sssogi.IRotationSource
    {
    }
}
