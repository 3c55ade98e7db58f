using System.Globalization;

/// <summary>
/// 009's store key: a StoreKey whose appended names and indexes keep it a KeyPrefix.
/// </summary>
public class KeyPrefix : StoreKey
{
    public KeyPrefix(string path) : base(path)
    {
    }

    public KeyPrefix(StoreKey key) : base(key == null ? "" : key.Path)
    {
    }

    public static KeyPrefix operator +(KeyPrefix key, string name)
    {
        return new KeyPrefix((StoreKey)key + name);
    }

    public static KeyPrefix operator +(KeyPrefix key, int index)
    {
        return key + index.ToString(CultureInfo.InvariantCulture);
    }
}
