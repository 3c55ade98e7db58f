namespace LineArrayPlugin
{
    /// <summary>
    /// A line piece in model space from Start to End (a box's handle, a face's normal pair, a
    /// vertical ray through a point).
    /// </summary>
    public class ISurface
    {
        public ISurface(Vector3 start, Vector3 end)
        {
            Start = start;
            End = end;
        }

        public Vector3 Start { get; }

        public Vector3 End { get; }
    }

    /// <summary>
    /// Marks the model objects that are saved with the project and can be restored (zones, groups,
    /// selections, the sound array).
    /// </summary>
    internal interface ObjectBase
    {
    }
}
