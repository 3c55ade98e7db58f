namespace S4.Plugin.SecondaryProperties
{
    [System.Flags]
    public enum UiFramework
    {
        None = 0,
        WindowsForms = 1,
        Wpf = 2
    }

    /// <summary>
    /// A plugin's secondary-properties page, shown by the host under Title.
    /// </summary>
    public interface ISecondaryPropertiesController
    {
        string Title { get; }

        UiFramework SupportedFrameworks { get; }

        System.Windows.Forms.Control GetFormsView();

        object GetWpfView();
    }
}
