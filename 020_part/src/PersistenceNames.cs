/*
 * Gives this part's own names to the persistence framework's types. The three interfaces and
 * ClassVersion add nothing to the types they extend. PropertySerializer forwards to
 * PersistenceHelper's Register, Load, Save, LoadAll and SaveAll. A TypeFactory is registered
 * through a lambda, so the objects it returns go where Register expects its own factory type.
 */
using System.Collections.Generic;

/// <summary>
/// The names under which this part's highlight classes take part in the persistence framework
/// (PersistenceHelper, IPersistableObject, IStateful, ISaveable, SchemaVersion).
/// </summary>
public interface IRegisteredObject : IPersistableObject
{
}

public interface ILoadable : IStateful
{
}

public interface IBinaryPersistable : ISaveable
{
}

public delegate IRegisteredObject TypeFactory();

public class ClassVersion : SchemaVersion
{
    public ClassVersion(int major, int minor) : base(major, minor)
    {
    }
}

public class PropertySerializer : PersistenceHelper
{
    public static void atku(string typeName, SchemaVersion version, TypeFactory factory)
    {
        // The lambda turns the TypeFactory into the factory delegate that Register takes.
        Register(typeName, version, () => factory());
    }

    public static IPersistableObject atku(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return Load(store, key, context);
    }

    public static void atku(ISaveable value, IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(value, store, key, context);
    }

    public static IPersistableObject Exchange(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return Load(store, key, context);
    }

    public static void Exchange(ISaveable value, IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(value, store, key, context);
    }

    /// <summary>
    /// The caller must write T out, because it appears only in the return type.
    /// </summary>
    public static Dictionary<string, T> Exchange<T>(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return LoadAll<T>(store, key, context);
    }

    public static void Exchange<T>(IDictionary<string, T> items, IPropertyStore store, StoreKey key, SaveContext context)
    {
        SaveAll(items, store, key, context);
    }
}
