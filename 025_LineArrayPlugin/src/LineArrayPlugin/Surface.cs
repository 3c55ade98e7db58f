namespace LineArrayPlugin
{
    /// <summary>
    /// A line piece in model space from Start to End (a box's handle, a face's normal pair, a
    /// vertical ray through a point).
    /// </summary>
    public class ISurface
    {
        public ISurface(Point3D start, Point3D end)
        {
            Start = start;
            End = end;
        }

        public Point3D Start { get; }

        public Point3D End { get; }
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// A placement frame (a header's anchor): maps points given in its local coordinates to the
    /// model's (ToWorld; ToGlobal, PositionOf and Transform are the same mapping under the
    /// callers' names) and tells when the placement changes.
    /// </summary>
    internal interface IRenderTarget
    {
        event System.Action Changed;

        IPosition ToWorld(IPosition local);

        IPosition ToGlobal(IPosition local);

        IPosition PositionOf(IPosition local);

        IPosition Transform(IPosition local);
    }
}
