namespace oja
{
    /// <summary>
    /// A section of an IProjectNode (FocusCore). Its callers use it in signatures only.
    /// </summary>
    public class nsvd
    {
    }
}
