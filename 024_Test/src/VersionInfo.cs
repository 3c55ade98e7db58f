/*
 * Holds constants for the store tests: a version string and an empty string.
 */
using System;

internal static class StoreTestVersionInfo
{
	internal const string Version = "1.0.0.3";
	internal const string Blank = "";
}
