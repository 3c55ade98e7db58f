/*
 * Keeps the library version text and its suffix as internal constants.
 */
using System;
using System.Runtime.CompilerServices;

internal static class LinearAlgebraVersionInfo
{
    internal const string Version = "2.1.0.5";

    internal const string Suffix = "";
}
