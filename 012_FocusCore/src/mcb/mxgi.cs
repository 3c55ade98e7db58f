namespace mcb
{
    /// <summary>
    /// A position of an IImageRenderer (Origin, Target, Anchor in FocusCore). Its callers use it in
    /// signatures only.
    /// </summary>
    public struct mxgi
    {
    }

    /// <summary>
    /// The unit of a measured item or measurement panel (FocusCore). Its callers use it in
    /// signatures only.
    /// </summary>
    public enum mxgj
    {
    }
}
