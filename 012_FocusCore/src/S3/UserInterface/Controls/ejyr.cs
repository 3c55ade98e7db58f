namespace S3.UserInterface.Controls
{
    /// <summary>
    /// The content an IContentPanel shows (FocusCore). Its callers use it in signatures only.
    /// </summary>
    public class ejyr
    {
    }
}
