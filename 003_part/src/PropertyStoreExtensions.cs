/*
 * Extension methods that give an IPropertyStore's Read and Write more names. Every one forwards
 * its arguments unchanged to a single store call, so it behaves exactly like the call it wraps.
 */
using System.Collections.Generic;

/// <summary>
/// The other names under which callers read and write an IPropertyStore.
/// </summary>
public static class PropertyStoreExtensions
{
    public static void Read<T>(this IPropertyStore store, StoreKey key, out T value, T defaultValue)
    {
        // An out argument must be assigned before it can be passed by ref, so it starts at the
        // default. The caller keeps that default if Read leaves the value as it is.
        value = defaultValue;
        store.Read(key, ref value, defaultValue);
    }

    /// <summary>
    /// Unlike Read above, this passes the caller's own starting value to the store call.
    /// </summary>
    public static void ReadSection<T>(this IPropertyStore store, StoreKey key, ref T value, T defaultValue)
    {
        store.Read(key, ref value, defaultValue);
    }

    public static void ReadSection<T>(this IPropertyStore store, StoreKey key, ICollection<T> target, ICollection<T> defaultValue)
    {
        store.Read(key, target, defaultValue);
    }

    public static void WriteSection<T>(this IPropertyStore store, StoreKey key, T value)
    {
        store.Write(key, value);
    }

    public static void GetValue<T>(this IPropertyStore store, StoreKey key, ref T value, T defaultValue)
    {
        store.Read(key, ref value, defaultValue);
    }

    public static void SetValue<T>(this IPropertyStore store, StoreKey key, T value)
    {
        store.Write(key, value);
    }

    public static void trhd<T>(this IPropertyStore store, StoreKey key, ref T value, T defaultValue)
    {
        store.Read(key, ref value, defaultValue);
    }

    public static void trfh<T>(this IPropertyStore store, StoreKey key, T value)
    {
        store.Write(key, value);
    }
}
