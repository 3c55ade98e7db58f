using System.Runtime.CompilerServices;

/// <summary>
/// Keep information about the code version
/// </summary>
internal static class BuildInfo
{
    /// <summary>
    /// version of the build
    /// </summary>
    internal const string Version = "2.77.0.417";

    /// <summary>
    /// optional version suffix
    /// </summary>
    internal const string Suffix = "";

    /// <summary>
    /// the year of the build
    /// </summary>
    internal const string Year = "2021";

    /// <summary>
    /// the month of the build
    /// </summary>
    internal const string Month = "8";

    /// <summary>
    /// the day of the build
    /// </summary>
    internal const string Day = "27";
}
