/*
 * Static pass-throughs to Register, Load, Save, SaveAll and LoadAll, each under several names.
 * Deriving from PersistenceHelper lets these members call the helper's static methods unqualified.
 * A registration binds a type name and SchemaVersion to a factory for an empty object. Loading and
 * saving then take the same store, key and context.
 */
using System.Collections.Generic;
using ProcessorFactory = System.Func<IComponent>;

/// <summary>
/// The names under which 009 and 013 register, save and load objects through PersistenceHelper.
/// A ProcessorFactory creates an empty instance of a registered type, which then reads its state.
/// </summary>
public class SerializationHelper : PersistenceHelper
{
    protected SerializationHelper()
    {
    }

    public static void RegisterType(string typeName, SchemaVersion version, ProcessorFactory factory)
    {
        // The lambda adapts the Func<IComponent> to the ObjectFactory that Register takes, and
        // factory runs each time the lambda does.
        Register(typeName, version, () => factory());
    }

    public static void RegisterFactory(string typeName, SchemaVersion version, ProcessorFactory factory)
    {
        Register(typeName, version, () => factory());
    }

    /// <summary>
    /// Exchange is overloaded for registering, loading and saving, and the argument types decide
    /// which overload runs.
    /// </summary>
    public static void Exchange(string typeName, SchemaVersion version, ProcessorFactory factory)
    {
        Register(typeName, version, () => factory());
    }

    public static void atku(string typeName, SchemaVersion version, ObjectFactory factory)
    {
        // This overload takes an ObjectFactory directly, so no adapting lambda is needed.
        Register(typeName, version, factory);
    }

    public static IPersistableObject ReadObject(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return Load(store, key, context);
    }

    public static IPersistableObject Read(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return Load(store, key, context);
    }

    public static IPersistableObject Exchange(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return Load(store, key, context);
    }

    public static void WriteObject(ISaveable value, IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(value, store, key, context);
    }

    public static void Write(ISaveable value, IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(value, store, key, context);
    }

    public static void Exchange(ISaveable value, IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(value, store, key, context);
    }

    public static void ReadAll<T>(ICollection<T> target, IPropertyStore store, StoreKey key, LoadContext context)
    {
        Load(target, store, key, context);
    }

    public static void WriteAll<T>(IEnumerable<T> items, IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(items, store, key, context);
    }

    /// <summary>
    /// A LoadContext selects this loading overload and a SaveContext selects the saving overload
    /// below, even when the same list is passed.
    /// </summary>
    public static void Exchange<T>(ICollection<T> target, IPropertyStore store, StoreKey key, LoadContext context)
    {
        Load(target, store, key, context);
    }

    public static void Exchange<T>(IEnumerable<T> items, IPropertyStore store, StoreKey key, SaveContext context)
    {
        Save(items, store, key, context);
    }

    /// <summary>
    /// This saves a dictionary of named items, and LoadAll rebuilds it in the overload below.
    /// </summary>
    public static void atku<T>(IDictionary<string, T> items, IPropertyStore store, StoreKey key, SaveContext context)
    {
        SaveAll(items, store, key, context);
    }

    /// <summary>
    /// T appears only in the return type, so callers must write it out, as in
    /// atku&lt;int&gt;(store, key, context).
    /// </summary>
    public static Dictionary<string, T> atku<T>(IPropertyStore store, StoreKey key, LoadContext context)
    {
        return LoadAll<T>(store, key, context);
    }
}
