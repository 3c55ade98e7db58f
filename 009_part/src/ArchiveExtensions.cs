/*
 * Extension methods that give 009's names to an IPropertyStore's Read and Write. Each one forwards
 * straight to a single store call.
 */
using System.Collections.Generic;

/// <summary>
/// The names under which 009 reads and writes single values of an IPropertyStore.
/// </summary>
public static class ArchiveExtensions
{
    public static void TryData<T>(this IPropertyStore store, StoreKey key, ref T value, T defaultValue)
    {
        store.Read(key, ref value, defaultValue);
    }

    public static void StoreData<T>(this IPropertyStore store, StoreKey key, T value)
    {
        store.Write(key, value);
    }

    /// <summary>
    /// This fixes T to double, so a ref to a float or int variable does not compile here.
    /// </summary>
    public static void ReadDouble(this IPropertyStore store, StoreKey key, ref double value, double defaultValue)
    {
        store.Read(key, ref value, defaultValue);
    }

    public static void WriteDouble(this IPropertyStore store, StoreKey key, double value)
    {
        store.Write(key, value);
    }

    public static void TryGet<T>(this IPropertyStore store, StoreKey key, out T value, T defaultValue)
    {
        // The out parameter gets the default first because Read takes it by ref.
        value = defaultValue;
        store.Read(key, ref value, defaultValue);
    }

    /// <summary>
    /// This overload is chosen when a collection is passed in place of an out variable.
    /// </summary>
    public static void TryGet<T>(this IPropertyStore store, StoreKey key, ICollection<T> target, ICollection<T> defaultValue)
    {
        store.Read(key, target, defaultValue);
    }

    public static void Set<T>(this IPropertyStore store, StoreKey key, T value)
    {
        store.Write(key, value);
    }
}
