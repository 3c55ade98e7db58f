using System;
using System.Collections.Generic;

/// <summary>
/// Registry of the persistable types by type id, and the saving and loading of objects, lists and
/// dictionaries of them. An object saved under a key writes its type id, the registered version of
/// that type and its identity below the key, then its own entries; loading reads the type id,
/// creates the object with the registered factory and lets it read its entries.
/// </summary>
public class PersistenceHelper
{
    private const string TypeEntry = "@type";
    private const string VersionEntry = "@version";
    private const string IdEntry = "@id";
    private const string ReferenceEntry = "@ref";
    private const string CountEntry = "@count";
    private const string KeysEntry = "@keys";

    private static readonly Dictionary<string, Registration> Registrations = new Dictionary<string, Registration>();

    protected PersistenceHelper()
    {
    }

    /// <summary>
    /// Registers the factory for a type id. Registering an id again replaces the earlier entry.
    /// </summary>
    public static void Register(string typeName, SchemaVersion version, ObjectFactory factory)
    {
        if (typeName == null || factory == null)
        {
            throw new ArgumentNullException(typeName == null ? "typeName" : "factory");
        }
        lock (Registrations)
        {
            Registrations[typeName] = new Registration(version, factory);
        }
    }

    public static bool IsRegistered(string typeName)
    {
        lock (Registrations)
        {
            return Registrations.ContainsKey(typeName);
        }
    }

    public static void Save(ISaveable value, IPropertyStore store, StoreKey key, SaveContext context)
    {
        if (value == null)
        {
            store.Write(key + TypeEntry, "");
            return;
        }
        store.Write(key + TypeEntry, value.TypeName);
        Registration registration = Find(value.TypeName);
        if (registration != null && registration.Version != null)
        {
            store.Write(key + VersionEntry, registration.Version.ToString());
        }
        ObjectIdentity id = value.Id;
        if (id != null)
        {
            store.Write(key + IdEntry, id.Value);
        }
        StoreKey firstKey;
        if (!context.TryAdd(id, key, out firstKey))
        {
            store.Write(key + ReferenceEntry, firstKey.Path);
            return;
        }
        value.Save(store, key, context);
    }

    /// <summary>
    /// Recreates the object saved under the key: null when nothing or null was saved there, the
    /// instance already loaded in this pass when the object was saved before.
    /// </summary>
    public static IPersistableObject Load(IPropertyStore store, StoreKey key, LoadContext context)
    {
        string typeName = null;
        store.Read(key + TypeEntry, ref typeName, null);
        if (string.IsNullOrEmpty(typeName))
        {
            return null;
        }
        long savedId = 0;
        bool hasId = store.Contains(key + IdEntry);
        IPersistableObject value;
        if (hasId)
        {
            store.Read(key + IdEntry, ref savedId, 0L);
            if (context.TryGet(savedId, out value))
            {
                return value;
            }
        }
        if (store.Contains(key + ReferenceEntry))
        {
            string firstKey = null;
            store.Read(key + ReferenceEntry, ref firstKey, null);
            return Load(store, new StoreKey(firstKey), context);
        }
        Registration registration = Find(typeName);
        if (registration == null)
        {
            throw new InvalidOperationException("No factory is registered for type '" + typeName + "'.");
        }
        string versionText = null;
        store.Read(key + VersionEntry, ref versionText, null);
        if (versionText != null && registration.Version != null
            && !SchemaVersion.Parse(versionText).CanBeReadBy(registration.Version))
        {
            throw new NotSupportedException("'" + typeName + "' was saved in version " + versionText
                + ", which version " + registration.Version + " cannot read.");
        }
        value = registration.Factory();
        if (hasId)
        {
            context.Add(savedId, value);
        }
        IStateful stateful = value as IStateful;
        if (stateful != null)
        {
            stateful.Load(store, key, context);
        }
        return value;
    }

    public static IPersistableObject Reload(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return Load(store, key, context);
    }

    /// <summary>
    /// Saves the items in order, each under its index.
    /// </summary>
    public static void Save<T>(IEnumerable<T> items, IPropertyStore store, StoreKey key, SaveContext context)
    {
        int count = 0;
        foreach (T item in items)
        {
            Save((ISaveable)item, store, key + count.ToString(System.Globalization.CultureInfo.InvariantCulture), context);
            count++;
        }
        store.Write(key + CountEntry, count);
    }

    /// <summary>
    /// Refills <paramref name="target"/> with the items saved by Save&lt;T&gt;.
    /// </summary>
    public static void Load<T>(ICollection<T> target, IPropertyStore store, StoreKey key, LoadContext context)
    {
        int count = 0;
        store.Read(key + CountEntry, ref count, 0);
        target.Clear();
        for (int i = 0; i < count; i++)
        {
            target.Add((T)(object)Load(store, key + i.ToString(System.Globalization.CultureInfo.InvariantCulture), context));
        }
    }

    /// <summary>
    /// Saves each value under its name, with the list of names.
    /// </summary>
    public static void SaveAll<T>(IDictionary<string, T> items, IPropertyStore store, StoreKey key, SaveContext context)
    {
        List<string> names = new List<string>(items.Keys);
        store.Write(key + KeysEntry, names.ToArray());
        foreach (string name in names)
        {
            Save((ISaveable)items[name], store, key + name, context);
        }
    }

    public static Dictionary<string, T> LoadAll<T>(IPropertyStore store, StoreKey key, LoadContext context)
    {
        string[] names = null;
        store.Read(key + KeysEntry, ref names, new string[0]);
        Dictionary<string, T> items = new Dictionary<string, T>();
        foreach (string name in names)
        {
            items.Add(name, (T)(object)Load(store, key + name, context));
        }
        return items;
    }

    private static Registration Find(string typeName)
    {
        lock (Registrations)
        {
            Registration registration;
            return Registrations.TryGetValue(typeName, out registration) ? registration : null;
        }
    }

    private sealed class Registration
    {
        public Registration(SchemaVersion version, ObjectFactory factory)
        {
            Version = version;
            Factory = factory;
        }

        public SchemaVersion Version { get; private set; }

        public ObjectFactory Factory { get; private set; }
    }
}
