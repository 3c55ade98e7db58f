/// <summary>
/// Holds build constants as strings: version number, tag, year, month and index.
/// </summary>
internal static class BuildInfo
{
    internal const string Version = "3.1.260.3184";
    internal const string BuildTag = "";
    internal const string BuildYear = "2024";
    internal const string BuildMonth = "8";
    internal const string BuildIndex = "1";
}
