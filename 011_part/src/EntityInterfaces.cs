/// <summary>
/// An object that can copy itself.
/// </summary>
public interface ICopyable
{
    object Clone();
}

/// <summary>
/// An entity that writes itself to a binary stream and reads itself back; Deserialize returns 0
/// on success.
/// </summary>
public interface ISerialEntity : ICopyable
{
    int Deserialize(IAtmosphereReader reader);
    void Serialize(BinaryStreamBase writer);
}

/// <summary>
/// Marks a type that holds entities.
/// </summary>
public interface IEntityContainer
{
}

/// <summary>
/// Marks a type whose contents can be counted.
/// </summary>
public interface ICountable
{
}

/// <summary>
/// A list of serial entities reached by index.
/// </summary>
public interface IEntityCollection
{
    int Count { get; }
    ISerialEntity this[int index] { get; set; }
}

/// <summary>
/// Something with a name.
/// </summary>
public interface INamed
{
    string Name { get; }
}

/// <summary>
/// A serial entity with a name.
/// </summary>
public interface INamedEntity : ISerialEntity, INamed
{
}

/// <summary>
/// A list of named entities reached by index.
/// </summary>
public interface INamedCollection
{
    INamedEntity this[int index] { get; set; }
}

/// <summary>
/// Whether a name can be given to a new entry of a named list.
/// </summary>
public enum NameStatus
{
    Available,
    Exists,
    Empty
}
