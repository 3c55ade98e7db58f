using System.Collections.Generic;

/// <summary>
/// A map filled with eyjs(key, value); eyjs(value) sets the value get_bdqn returns for a missing
/// key and hands back the map.
/// </summary>
public class OrderedMap<TKey, TValue>
{
    private readonly Dictionary<TKey, TValue> entries = new Dictionary<TKey, TValue>();
    private TValue fallback;

    public void eyjs(TKey key, TValue value) => entries.Add(key, value);

    public OrderedMap<TKey, TValue> eyjs(TValue defaultValue)
    {
        fallback = defaultValue;
        return this;
    }

    public TValue get_bdqn(TKey key) => entries.TryGetValue(key, out var value) ? value : fallback;

    public TValue this[TKey key] => entries[key];
}

/// <summary>
/// 026's name for OrderedMap.
/// </summary>
public class exih<TKey, TValue> : OrderedMap<TKey, TValue>
{
}

public class MapDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}

/// <summary>
/// A value that may be missing: IsValid tells whether Value holds one.
/// </summary>
public struct Option<T>
{
    internal Option(T value, bool isValid)
    {
        Value = value;
        IsValid = isValid;
    }

    public T Value { get; }

    public bool IsValid { get; }
}

public static class IHasValue
{
    /// <summary>
    /// An option holding value.
    /// </summary>
    public static Option<T> quhh<T>(T value) => new Option<T>(value, true);

    /// <summary>
    /// An empty option; the text says why there is no value.
    /// </summary>
    public static Option<T> quhh<T>(string reason) => new Option<T>(default(T), false);
}
