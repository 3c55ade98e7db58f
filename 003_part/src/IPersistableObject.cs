/// <summary>
/// An object that PersistenceHelper can recreate: TypeName is the id its factory is registered
/// under.
/// </summary>
public interface IPersistableObject
{
    string TypeName { get; }
}

/// <summary>
/// An object with an identity of its own, so that a second reference to it is saved as a reference.
/// </summary>
public interface IIdentifiable
{
    ObjectIdentity Id { get; }
}

/// <summary>
/// Reads its state back from the entries below a key.
/// </summary>
public interface IStateful
{
    void Load(IPropertyStore store, StoreKey key, LoadContext context);
}

/// <summary>
/// Writes its state as entries below a key.
/// </summary>
public interface ISaveable : IPersistableObject, IIdentifiable
{
    void Save(IPropertyStore store, StoreKey key, SaveContext context);
}

/// <summary>
/// Creates an empty instance of a registered type, which then loads its state.
/// </summary>
public delegate IPersistableObject ObjectFactory();
