/// <summary>
/// Holds the build's version and date values as compile-time string constants.
/// </summary>
static class BuildInfo
{
    internal const string VersionNumber = "2.77.0.417";
    internal const string Extra = "";
    internal const string Year = "2021";
    internal const string Month = "8";
    internal const string Day = "27";
}
