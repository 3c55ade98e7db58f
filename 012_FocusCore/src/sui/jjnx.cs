namespace sui
{
    /// <summary>
    /// The preview an IPreviewProvider gives (FocusCore). Its callers use it in signatures only.
    /// </summary>
    public class jjnx
    {
    }
}
