using System.Collections.Generic;

/// <summary>
/// Values kept by key. Write stores a copy of the value; Read gives back the value stored under the
/// key, converted to the type asked for, or the default when the key holds nothing.
/// </summary>
public interface IPropertyStore
{
    bool Contains(StoreKey key);

    void Write<T>(StoreKey key, T value);

    void Read<T>(StoreKey key, ref T value, T defaultValue);

    /// <summary>
    /// Refills <paramref name="target"/> with the stored items, or with the defaults when the key
    /// holds nothing.
    /// </summary>
    void Read<T>(StoreKey key, ICollection<T> target, ICollection<T> defaultValue);
}
