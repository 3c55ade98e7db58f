namespace S3.UserInterface.Controls.ListElements
{
    /// <summary>
    /// A column of a system-definition list (Column1 to Column6 in FocusCore). Its callers use it
    /// in signatures only.
    /// </summary>
    public class rgmm
    {
    }
}
