/*
 * Build identification strings kept as compile-time constants, so each use site embeds their
 * values when it is compiled.
 */
using System;

internal static class BuildInfo
{
    #region Fields

    internal const String VersionString = "2.7.1.23";
    internal const String PreReleaseTag = "";
    internal const String BuildYear = "2024";
    internal const String BuildSeries = "5"; // No padding.
    internal const String BuildRevision = "17"; // No padding.

    #endregion
}
