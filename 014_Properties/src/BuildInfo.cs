/*
 * Holds constant strings for a version number, a suffix, and the build year, month and day.
 */
using System;
using System.Runtime.CompilerServices;

internal static class BuildInfo
{
    internal const string Version = "3.1.260.3184";
    internal const string VersionSuffix = "";
    internal const string BuildYear = "2024";
    internal const string BuildMonth = "8";
    internal const string BuildDay = "1";
}
