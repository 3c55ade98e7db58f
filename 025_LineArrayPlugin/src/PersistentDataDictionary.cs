using System.Collections.Generic;
using S4.Plugin.Persistence;

namespace LineArrayPlugin
{
    /// <summary>
    /// Persistent data of plugins by key.
    /// </summary>
    internal class PersistentDataDictionary : Dictionary<string, IPersistentData>
    {
        /// <summary>
        /// Loads the data of every entry from <paramref name="store"/> and reports missing entries.
        /// </summary>
        internal void LoadPersistentData(SourceTarget store, string prefix, string sourceName)
        {
            foreach (KeyValuePair<string, IPersistentData> entry in this)
            {
                // Prefix "P" and entry key "K" give "P.PluginPersistentData.K".
                string key = prefix + ".PluginPersistentData." + entry.Key;
                if (!store.Exists(key))
                {
                    // A missing key adds a warning and leaves that entry's Data unchanged, and
                    // loading goes on.
                    store.Messages.Add(new LoadMessage(LoadMessageSeverity.Warning, "PluginPersistentData", "Missing persistent data (" + entry.Key + ").", sourceName));
                }
                else
                {
                    // An empty array is the default passed to ReadBytes.
                    entry.Value.Data = store.ReadBytes(prefix + ".PluginPersistentData." + entry.Key, new byte[0]);
                }
            }
        }
    }
}
