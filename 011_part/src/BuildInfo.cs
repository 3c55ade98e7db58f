/// <summary>
/// Compile-time build identification strings: a version, a release tag and date parts.
/// </summary>
internal static class BuildInfo
{
    internal const string Version = "1.3.2.117";

    internal const string ReleaseTag = "";

    internal const string BuildYear = "2019";

    internal const string BuildMonth = "12";

    internal const string BuildDay = "16";
}
