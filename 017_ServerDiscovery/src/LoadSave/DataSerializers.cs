/*
 * Adapts ISerializableData objects to PersistenceHelper by wrapping each one in a Persisted. The
 * wrapper forwards Save and Load, with the StoreKey turned into a UUId. A registration stores a
 * factory that wraps a new empty object, so Load gives back a Persisted, which TryRead and
 * TryReadList unwrap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoadSave.Interface;

namespace LoadSave
{
    /// <summary>
    /// 017's names for the PersistenceHelper registry: its objects are saved and loaded through
    /// PersistenceHelper, wrapped so that they take the persistence interfaces' calls.
    /// </summary>
    public class DataSerializers : PersistenceHelper
    {
        public static void TryRegister(string typeId, Version version, Func<ISerializableData> create)
        {
            // Only Major and Minor carry over, so Version 1.2.3 registers as SchemaVersion(1, 2).
            Register(typeId, new SchemaVersion(version.Major, version.Minor), () => new Persisted(create()));
        }

        public static void TryWrite(ISerializableData value, IPropertyStore data, StoreKey key, SaveContext referenceHousekeeping)
        {
            // Null is passed on as null rather than wrapped.
            Save(value == null ? null : new Persisted(value), data, key, referenceHousekeeping);
        }

        /// <summary>
        /// The object saved under the key, or null when none was.
        /// </summary>
        public static object TryRead(IPropertyStore data, StoreKey key, LoadContext referenceProvider)
        {
            // A loaded object that is not a Persisted makes this cast throw InvalidCastException.
            var persisted = (Persisted)Load(data, key, referenceProvider);
            return persisted == null ? null : persisted.Value;
        }

        public static void TryWriteList<T>(IEnumerable<T> items, IPropertyStore data, StoreKey key, SaveContext referenceHousekeeping)
            where T : ISerializableData
        {
            // Select wraps the items as the sequence is enumerated, not up front.
            Save(items.Select(item => new Persisted(item)), data, key, referenceHousekeeping);
        }

        /// <summary>
        /// Adds the objects saved by TryWriteList to <paramref name="target"/>.
        /// </summary>
        public static void TryReadList<T>(ICollection<T> target, IPropertyStore data, StoreKey key, LoadContext referenceProvider)
            where T : ISerializableData
        {
            var loaded = new List<Persisted>();
            Load(loaded, data, key, referenceProvider);
            foreach (var persisted in loaded)
                target.Add((T)persisted.Value);
        }

        private sealed class Persisted : ISaveable, IStateful
        {
            public Persisted(ISerializableData value)
            {
                Value = value;
            }

            public ISerializableData Value { get; }

            public string TypeName => Value.TypeId;

            /// <summary>
            /// This is null when the wrapped object has no Id.
            /// </summary>
            public ObjectIdentity Id => Value.Id == null ? null : Value.Id.Identity;

            public void Save(IPropertyStore store, StoreKey key, SaveContext context)
            {
                Value.Save(store, new UUId(key), context);
            }

            /// <summary>
            /// Value must also implement IFromSerialized, or the cast throws.
            /// </summary>
            public void Load(IPropertyStore store, StoreKey key, LoadContext context)
            {
                ((IFromSerialized)Value).Load(store, new UUId(key), context);
            }
        }
    }
}
