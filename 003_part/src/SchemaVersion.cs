using System;
using System.Globalization;

/// <summary>
/// Version of a saved type's layout. A type registers the version it writes; data saved with a
/// higher major version than the registered one cannot be read back.
/// </summary>
public class SchemaVersion : IComparable<SchemaVersion>, IEquatable<SchemaVersion>
{
    public SchemaVersion(int major, int minor)
    {
        Major = major;
        Minor = minor;
    }

    public int Major { get; private set; }

    public int Minor { get; private set; }

    /// <summary>
    /// Reads the "major.minor" form that ToString writes.
    /// </summary>
    public static SchemaVersion Parse(string text)
    {
        string[] parts = text.Split('.');
        return new SchemaVersion(int.Parse(parts[0], CultureInfo.InvariantCulture),
            parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0);
    }

    /// <summary>
    /// True when data of this version can be loaded by code that writes <paramref name="current"/>:
    /// the major versions must match and the minor version must not be newer.
    /// </summary>
    public bool CanBeReadBy(SchemaVersion current)
    {
        return Major == current.Major && Minor <= current.Minor;
    }

    public int CompareTo(SchemaVersion other)
    {
        if (ReferenceEquals(other, null))
        {
            return 1;
        }
        return Major != other.Major ? Major.CompareTo(other.Major) : Minor.CompareTo(other.Minor);
    }

    public bool Equals(SchemaVersion other)
    {
        return CompareTo(other) == 0;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as SchemaVersion);
    }

    public override int GetHashCode()
    {
        return Major * 397 ^ Minor;
    }

    public override string ToString()
    {
        return Major.ToString(CultureInfo.InvariantCulture) + "." + Minor.ToString(CultureInfo.InvariantCulture);
    }
}
