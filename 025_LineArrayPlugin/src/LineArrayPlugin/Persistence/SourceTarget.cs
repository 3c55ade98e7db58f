global using DataStore = LineArrayPlugin.SourceTarget;

namespace LineArrayPlugin
{
    using System.Collections.Generic;

    /// <summary>
    /// The string-keyed store a project is saved to and loaded from ("Project.X", "Enclosures.
    /// SystemDefinition[0].Data", ...), on 014's SettingsStore; DataStore is the same type.
    /// IsLoading tells ArchiveValues.Exchange whether a call reads or writes. Files is the archive
    /// the objects FileStore saves go to, kept with the document.
    /// </summary>
    public partial class SourceTarget : SettingsStore
    {
        private readonly ArchiveSection files = new ArchiveSection();

        /// <summary>
        /// True while the store's content is being read back into objects (set when content was
        /// loaded into it), false while objects are written to it.
        /// </summary>
        public bool IsLoading { get; set; }

        /// <summary>
        /// The archive of the objects saved with the store (Files).
        /// </summary>
        internal ArchiveStore FileArchive => files;

        public bool Exists(string key)
        {
            return Contains(key);
        }

        public bool ContainsKey(string key)
        {
            return Contains(key);
        }

        public byte[] GetBytes(string key, byte[] defaultValue)
        {
            return miuk(key, defaultValue);
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            return miuk(key, defaultValue);
        }

        public void SetValue<T>(string key, T value)
        {
            miuz(key, value);
        }

        public T Read<T>(string key, T defaultValue)
        {
            return miuk(key, defaultValue);
        }

        public void Write<T>(string key, T value)
        {
            miuz(key, value);
        }

        public void Read<T>(string key, ref T value, T defaultValue)
        {
            value = miuk(key, defaultValue);
        }

        public byte[] ReadBytes(string key, byte[] defaultValue)
        {
            return miuk(key, defaultValue);
        }

        public byte[] GetData(string key, byte[] defaultValue)
        {
            return miuk(key, defaultValue);
        }

        public void WriteBytes(string key, byte[] data)
        {
            miuz(key, data);
        }

        public void SetBytes(string key, byte[] data)
        {
            miuz(key, data);
        }

        public void AddValue(string key, byte[] data)
        {
            miuz(key, data);
        }

        /// <summary>
        /// The keys that start with the prefix.
        /// </summary>
        public IEnumerable<string> KeysUnder(string prefix)
        {
            foreach (string key in Keys)
            {
                if (key.StartsWith(prefix, System.StringComparison.Ordinal))
                {
                    yield return key;
                }
            }
        }
    }

    /// <summary>
    /// The archive of a store's saved objects: a property store that FileStore reads and writes as
    /// its data source.
    /// </summary>
    public partial class ArchiveSection : ArchiveStore
    {
    }
}
