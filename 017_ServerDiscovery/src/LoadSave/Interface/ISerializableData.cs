using System;

namespace LoadSave.Interface
{
    /// <summary>
    /// 017's saveable object: written by DataSerializers under its TypeId, with the registered
    /// TypeVersion.
    /// </summary>
    public interface ISerializableData
    {
        UUId Id { get; }

        string TypeId { get; }

        Version TypeVersion { get; }

        void Save(IPropertyStore data, UUId uuid, SaveContext referenceHousekeeping);
    }

    /// <summary>
    /// Reads its state back from the entries below a key.
    /// </summary>
    public interface IFromSerialized
    {
        void Load(IPropertyStore data, UUId uuid, LoadContext referenceProvider);
    }

    /// <summary>
    /// Marks an object that is saved entry by entry into a store.
    /// </summary>
    public interface SerializableStreamed
    {
    }
}
