/*
 * Holds the assembly version and build constants as compile-time strings, with the version
 * matching the assembly attribute.
 */
using System;
using System.Reflection;

[assembly: AssemblyVersion("2.77.0.417")]
internal static class BuildInfo
{
    internal const string Version = "2.77.0.417";

    internal const string Suffix = "";

    internal const string Year = "2021";

    internal const string Month = "8";

    internal const string Day = "27";
}
