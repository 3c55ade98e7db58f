/*
 * Holds build identification as string constants: version number, release label, build year and
 * two revision parts.
 */
using System.Runtime.CompilerServices;

internal static class BuildInfo
{
    internal const string VersionNumber = "1.7.0.45";
    internal const string ReleaseLabel = "";
    internal const string BuildYear = "2021";
    internal const string RevisionA = "5";
    internal const string RevisionB = "6";
}
