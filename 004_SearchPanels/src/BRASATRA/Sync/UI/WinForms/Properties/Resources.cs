namespace BRASATRA.Sync.UI.WinForms.Properties
{
    /// <summary>
    /// The search panels' strings. Their keys hide the text, so each gives its own key.
    /// </summary>
    internal class Resources
    {
        internal static string otvm => "otvm";

        internal static string otvn => "otvn";

        internal static string otvo => "otvo";
    }
}
