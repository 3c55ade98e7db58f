/*
 * Build version and release date held as string constants, internal so only this assembly can read
 * them.
 */
namespace BRASATRA.Drawing.TwoD.GuiInterfaces
{
    internal static class VersionInfo
    {
        internal const string VersionString = "2.77.0.417";
        internal const string VersionSuffix = "";
        internal const string ReleaseYear = "2021";
        internal const string ReleaseMonth = "8";
        internal const string ReleaseDay = "27";
    }
}
