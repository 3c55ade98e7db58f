/*
 * Compile-time string constants describing the build: a version, a label, and the year, month and
 * day as separate parts.
 */
using System;

internal static class BuildInfo
{
	internal const string Version = "1.3.0.24";

	internal const string Label = "";

	internal const string Year = "2021";

	internal const string Month = "5";

	internal const string Day = "6";
}
