/*
 * Builds a four-part Version from major, minor, build and revision.
 */
using System;

internal static class VersionFactory
{
    public static Version wtgg(int major, int minor, int build, int revision)
    {
        return new Version(major, minor, build, revision);
    }
}
