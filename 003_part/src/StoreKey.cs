using System;

/// <summary>
/// A hierarchical key in a property store. Appending a name gives the key of a child entry, so an
/// object saved under "bank" keeps its values under "bank/_gain", "bank/_filters/0" and so on.
/// </summary>
public class StoreKey : IEquatable<StoreKey>
{
    /// <summary>Separates the names of a path.</summary>
    public const char Separator = '/';

    private readonly string _path;

    public StoreKey(string path)
    {
        _path = path ?? "";
    }

    public string Path
    {
        get { return _path; }
    }

    public static StoreKey operator +(StoreKey key, string name)
    {
        if (key == null || key._path.Length == 0)
        {
            return new StoreKey(name);
        }
        return new StoreKey(key._path + Separator + name);
    }

    public static StoreKey operator +(StoreKey key, StoreKey child)
    {
        return key + (child == null ? "" : child._path);
    }

    public bool Equals(StoreKey other)
    {
        return !ReferenceEquals(other, null) && other._path == _path;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as StoreKey);
    }

    public override int GetHashCode()
    {
        return _path.GetHashCode();
    }

    public override string ToString()
    {
        return _path;
    }
}
