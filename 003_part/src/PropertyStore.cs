using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// An IPropertyStore in memory. Values are kept as copies: collections become arrays of their item
/// type, so a list written here and changed afterwards keeps its stored items.
/// </summary>
public class PropertyStore : IPropertyStore
{
    private readonly Dictionary<string, object> _entries = new Dictionary<string, object>();

    /// <summary>
    /// The stored entries by key path, as written.
    /// </summary>
    protected IDictionary<string, object> Entries
    {
        get { return _entries; }
    }

    public IEnumerable<string> Keys
    {
        get { return _entries.Keys; }
    }

    public bool Contains(StoreKey key)
    {
        return _entries.ContainsKey(key.Path);
    }

    public void Write<T>(StoreKey key, T value)
    {
        _entries[key.Path] = Copy(value);
    }

    public void Read<T>(StoreKey key, ref T value, T defaultValue)
    {
        object stored;
        if (!_entries.TryGetValue(key.Path, out stored))
        {
            value = defaultValue;
            return;
        }
        value = (T)Convert(stored, typeof(T));
    }

    public void Read<T>(StoreKey key, ICollection<T> target, ICollection<T> defaultValue)
    {
        object stored;
        IEnumerable items = _entries.TryGetValue(key.Path, out stored) ? (IEnumerable)stored : defaultValue;
        List<T> values = new List<T>();
        if (items != null)
        {
            foreach (object item in items)
            {
                values.Add((T)Convert(item, typeof(T)));
            }
        }
        target.Clear();
        foreach (T item in values)
        {
            target.Add(item);
        }
    }

    private static object Copy(object value)
    {
        if (value == null || value is string)
        {
            return value;
        }
        // A gain (009's LowerBound) is held as its number.
        if (value is LowerBound bound)
        {
            return bound.Value;
        }
        Array array = value as Array;
        if (array != null)
        {
            return array.Clone();
        }
        IEnumerable items = value as IEnumerable;
        if (items != null)
        {
            Type itemType = ItemType(value.GetType());
            List<object> list = new List<object>();
            foreach (object item in items)
            {
                list.Add(item);
            }
            Array copy = Array.CreateInstance(itemType, list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                copy.SetValue(list[i], i);
            }
            return copy;
        }
        return value;
    }

    private static Type ItemType(Type collectionType)
    {
        foreach (Type face in collectionType.GetInterfaces())
        {
            if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                return face.GetGenericArguments()[0];
            }
        }
        return typeof(object);
    }

    /// <summary>
    /// Gives the stored value as the type asked for: numbers convert between their types (a byte
    /// written is read back as an int), enums from their numbers, arrays item by item.
    /// </summary>
    private static object Convert(object stored, Type type)
    {
        if (stored == null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type.IsInstanceOfType(stored))
        {
            Array array = stored as Array;
            return array != null ? array.Clone() : stored;
        }
        if (type.IsArray && stored is Array)
        {
            Array source = (Array)stored;
            Type itemType = type.GetElementType();
            Array result = Array.CreateInstance(itemType, source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                result.SetValue(Convert(source.GetValue(i), itemType), i);
            }
            return result;
        }
        Type target = Nullable.GetUnderlyingType(type) ?? type;
        if (target == typeof(LowerBound))
        {
            return new LowerBound(System.Convert.ToDouble(stored, CultureInfo.InvariantCulture));
        }
        if (target.IsEnum)
        {
            return Enum.ToObject(target, System.Convert.ToInt64(stored, CultureInfo.InvariantCulture));
        }
        return System.Convert.ChangeType(stored, target, CultureInfo.InvariantCulture);
    }
}
