using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LineArrayPlugin;

/// <summary>
/// Where 025's model objects save and load their state: a data source that is also a property store
/// (003_part/src/IPropertyStore.cs). Data objects of the calculation carry the same name as a
/// marker; reading and writing entries needs the store.
/// </summary>
public interface IDataSource
{
}

/// <summary>
/// The entry access of <see cref="IDataSource"/>: it forwards to the property store behind it.
/// </summary>
public static class DataSourceExtensions
{
    public static IPropertyStore AsStore(this IDataSource source)
    {
        IPropertyStore store = source as IPropertyStore;
        if (store == null)
        {
            throw new InvalidOperationException("The data source " + (source == null ? "null" : source.GetType().Name)
                + " holds no stored entries.");
        }
        return store;
    }

    public static bool Contains(this IDataSource source, StoreKey key)
    {
        return source.AsStore().Contains(key);
    }

    public static void Write<T>(this IDataSource source, StoreKey key, T value)
    {
        source.AsStore().Write(key, value);
    }

    public static void Read<T>(this IDataSource source, StoreKey key, ref T value, T defaultValue)
    {
        source.AsStore().Read(key, ref value, defaultValue);
    }

    // C# tells ref from out only by another parameter type: the out form takes a KeyPrefix.
    public static void Read<T>(this IDataSource source, KeyPrefix key, out T value, T defaultValue)
    {
        value = defaultValue;
        source.AsStore().Read(key, ref value, defaultValue);
    }

    public static void WriteValue<T>(this IDataSource source, StoreKey key, T value)
    {
        source.Write(key, value);
    }

    public static void ReadValue<T>(this IDataSource source, StoreKey key, ref T value, T defaultValue)
    {
        source.Read(key, ref value, defaultValue);
    }

    public static void Read<T>(this IDataSource source, StoreKey key, ICollection<T> target, ICollection<T> defaultValue)
    {
        source.AsStore().Read(key, target, defaultValue);
    }
}

/// <summary>Version of a saved 025 type's layout.</summary>
public class ModelVersion : SchemaVersion
{
    public ModelVersion(int major, int minor) : base(major, minor)
    {
    }
}

/// <summary>One load pass of 025's FileStore (shared references come back as one instance).</summary>
public class LoadCallback : LoadContext
{
}

/// <summary>One save pass of 025's FileStore (an object reached twice is written once).</summary>
public class SaveCallback : SaveContext
{
}

/// <summary>An object FileStore recreates: the type id its factory is registered under, and its loading.</summary>
public interface IPersistable
{
    string TypeName { get; }

    void Load(IDataSource source, KeyPrefix prefix, LoadCallback callback);
}

/// <summary>The identity of a saved 025 object.</summary>
public interface IKeyed
{
    FrameInfo Id { get; }
}

/// <summary>The layout version a saved 025 object writes.</summary>
public interface IContainer2
{
    ModelVersion Version { get; }
}

/// <summary>A 025 object that FileStore saves.</summary>
public interface IMatrixContainer : IPersistable, IKeyed, IContainer2
{
    void Save(IDataSource source, KeyPrefix prefix, SaveCallback callback);
}

/// <summary>Creates an empty instance of a registered 025 type, which then loads its state.</summary>
public delegate IPersistable FactoryDelegate();

/// <summary>
/// 025's names for saving and loading objects, lists and dictionaries of them through
/// PersistenceHelper (003_part/src/PersistenceHelper.cs): type ids, versions and shared references
/// are written as there.
/// </summary>
public class FileStore : PersistenceHelper
{
    private static readonly ConditionalWeakTable<object, ObjectIdentity> Identities = new ConditionalWeakTable<object, ObjectIdentity>();

    protected FileStore()
    {
    }

    public static void Register(string typeName, ModelVersion version, FactoryDelegate factory)
    {
        if (factory == null)
        {
            throw new ArgumentNullException("factory");
        }
        PersistenceHelper.Register(typeName, version, () => new Entry(factory()));
    }

    public static void atku(string typeName, ModelVersion version, FactoryDelegate factory)
    {
        Register(typeName, version, factory);
    }

    public static bool Exists(IDataSource source, StoreKey key)
    {
        string typeName = null;
        source.AsStore().Read(key + "@type", ref typeName, null);
        return !string.IsNullOrEmpty(typeName);
    }

    public static bool Contains(IDataSource source, StoreKey key)
    {
        return Exists(source, key);
    }

    public static bool Contains(IDataSource source, string key)
    {
        return Exists(source, new StoreKey(key));
    }

    public static void Save(IMatrixContainer value, IDataSource source, StoreKey key, SaveCallback callback)
    {
        PersistenceHelper.Save(value == null ? null : new Entry(value), source.AsStore(), key, callback ?? new SaveCallback());
    }

    public static void Save(IMatrixContainer value, IDataSource source, string key, SaveCallback callback)
    {
        Save(value, source, new StoreKey(key), callback);
    }

    public static void Write(IMatrixContainer value, IDataSource source, StoreKey key, SaveCallback callback)
    {
        Save(value, source, key, callback);
    }

    public static void WriteObject(IMatrixContainer value, IDataSource source, StoreKey key, SaveCallback callback)
    {
        Save(value, source, key, callback);
    }

    public static IPersistable Load(IDataSource source, StoreKey key, LoadCallback callback)
    {
        Entry entry = (Entry)PersistenceHelper.Load(source.AsStore(), key, callback ?? new LoadCallback());
        return entry == null ? null : entry.Value;
    }

    public static IPersistable Load(IDataSource source, string key, LoadCallback callback)
    {
        return Load(source, new StoreKey(key), callback);
    }

    public static IPersistable Read(IDataSource source, StoreKey key, LoadCallback callback)
    {
        return Load(source, key, callback);
    }

    /// <summary>Reads the object stored under the key; throws when none is stored there.</summary>
    public static IPersistable ReadObject(IDataSource source, StoreKey key, LoadCallback callback)
    {
        return Load(source, key, callback) ?? throw new KeyNotFoundException("No object is stored under " + key + ".");
    }

    /// <summary>Saves the items in order, each under its index.</summary>
    public static void Save<T>(IList<T> items, IDataSource source, StoreKey key, SaveCallback callback)
    {
        SaveCallback context = callback ?? new SaveCallback();
        List<Entry> entries = new List<Entry>();
        foreach (T item in items)
        {
            entries.Add(item == null ? null : new Entry((IMatrixContainer)item));
        }
        PersistenceHelper.Save(entries, source.AsStore(), key, context);
    }

    public static void WriteList<T>(IList<T> items, IDataSource source, StoreKey key, SaveCallback callback)
    {
        Save(items, source, key, callback);
    }

    public static void atku<T>(IList<T> items, IDataSource source, StoreKey key, SaveCallback callback)
    {
        Save(items, source, key, callback);
    }

    /// <summary>Refills <paramref name="target"/> with the items saved by Save&lt;T&gt;.</summary>
    public static void Load<T>(ICollection<T> target, IDataSource source, StoreKey key, LoadCallback callback)
    {
        List<Entry> entries = new List<Entry>();
        PersistenceHelper.Load(entries, source.AsStore(), key, callback ?? new LoadCallback());
        target.Clear();
        foreach (Entry entry in entries)
        {
            target.Add(entry == null ? default(T) : (T)(object)entry.Value);
        }
    }

    public static void ReadList<T>(ICollection<T> target, IDataSource source, StoreKey key, LoadCallback callback)
    {
        Load(target, source, key, callback);
    }

    public static void atku<T>(ICollection<T> target, IDataSource source, StoreKey key, LoadCallback callback)
    {
        Load(target, source, key, callback);
    }

    /// <summary>Saves each value under its name, with the list of names.</summary>
    public static void Save<T>(IDictionary<string, T> items, IDataSource source, StoreKey key, SaveCallback callback)
    {
        Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
        foreach (KeyValuePair<string, T> item in items)
        {
            entries.Add(item.Key, item.Value == null ? null : new Entry((IMatrixContainer)item.Value));
        }
        SaveAll(entries, source.AsStore(), key, callback ?? new SaveCallback());
    }

    public static Dictionary<string, T> Load<T>(IDataSource source, StoreKey key, LoadCallback callback)
    {
        Dictionary<string, T> items = new Dictionary<string, T>();
        foreach (KeyValuePair<string, Entry> entry in LoadAll<Entry>(source.AsStore(), key, callback ?? new LoadCallback()))
        {
            items.Add(entry.Key, entry.Value == null ? default(T) : (T)(object)entry.Value.Value);
        }
        return items;
    }

    /// <summary>
    /// An IPersistable as PersistenceHelper saves and loads it: its type id, an identity kept for
    /// as long as the object lives, and its own entries.
    /// </summary>
    private sealed class Entry : ISaveable, IStateful
    {
        public Entry(IPersistable value)
        {
            Value = value;
        }

        public IPersistable Value { get; private set; }

        public string TypeName
        {
            get { return Value.TypeName; }
        }

        /// <summary>The object's own identity (IKeyed.Id: a FrameInfo is an ObjectIdentity), or one kept beside it.</summary>
        public ObjectIdentity Id
        {
            get
            {
                IKeyed keyed = Value as IKeyed;
                return keyed != null && keyed.Id != null ? keyed.Id : Identities.GetValue(Value, v => new ObjectIdentity());
            }
        }

        public void Save(IPropertyStore store, StoreKey key, SaveContext context)
        {
            ((IMatrixContainer)Value).Save((IDataSource)store, new KeyPrefix(key), (SaveCallback)context);
        }

        public void Load(IPropertyStore store, StoreKey key, LoadContext context)
        {
            Value.Load((IDataSource)store, new KeyPrefix(key), (LoadCallback)context);
        }
    }
}
