namespace S3.UserInterface.Controls.Panes
{
    /// <summary>
    /// The navigator of an IPageView (FocusCore). Its callers use it in signatures only.
    /// </summary>
    public class brix
    {
    }
}
