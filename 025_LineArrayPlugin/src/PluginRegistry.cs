/*
 * Keeps plugin registration data and the shared lookup of live plugin instances.
 * PluginInstanceRegistry groups instances under a string key, each with a set of tags.
 * FindInstances filters a key's entries by tag, and Remove disposes every instance under a key
 * before dropping it. PluginSettings maps each Severity2 level to the SDK section names it
 * enables, and UndoStackAdapter passes checkpoint requests on to UndoRedoHandler.
 */
using S4.Plugin;
using S4.Plugin.VirtualDSP.OutputFilters;
using S4.SoundSources;
using S4.SoundSources.DllInterfaceTypes;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    internal partial class PluginRegistration
    {
        public string Name { get; private set; }
        public IPluginInstance Instance { get; private set; }
        public IEnumerable<string> InterfaceTypes { get; private set; }
        public bool Enabled { get; private set; }
        /// <summary>
        /// Stores the given references as they are. interfaceTypes is not copied, so InterfaceTypes
        /// returns the caller's own sequence.
        /// </summary>
        public PluginRegistration(string name, IPluginInstance instance, IEnumerable<string> interfaceTypes, bool enabled)
        {
            this.Name = name;
            this.Instance = instance;
            this.InterfaceTypes = interfaceTypes;
            this.Enabled = enabled;
        }
    }

    [Export]
    internal class PluginInstanceRegistry : IPluginLookup
    {
        /// <summary>
        /// Holds one list per key, created on the first Register for that key. The dictionary has
        /// no locking.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<RegistrationEntry>> entries = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<RegistrationEntry>>();

        /// <summary>
        /// For an unknown key nothing is disposed and the dictionary removal does nothing.
        /// </summary>
        public void Remove(string key)
        {
            foreach(IPluginInstance pluginInstance in GetInstances(key))
            {
                pluginInstance.Dispose();
            }
            this.entries.Remove(key);
        }
        /// <summary>
        /// Duplicates are kept: registering the same instance twice under one key stores two
        /// entries, and FindInstances then yields it twice.
        /// </summary>
        public void Register(
            string key,
            IPluginInstance instance,
            IEnumerable<string> tags)
        {
            if (!entries.ContainsKey(key))
            {
                entries.Add(key, new List<RegistrationEntry>());
            }
            entries[key].Add(new RegistrationEntry(instance, tags));
        }
        /// <summary>
        /// The key's list is fetched now but filtered lazily. Instances registered under that key
        /// before enumeration are therefore included, and a result taken before Remove still reads
        /// the old list. An entry with a null tag sequence throws ArgumentNullException when the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<IPluginInstance> FindInstances(
            string key,
            string tag)
        {
            if (entries.ContainsKey(key))
            {
                return from entry in entries[key]
                       where entry.Tags.Contains(tag)
                       select entry.Instance;
            }
            // Unknown keys give an empty sequence rather than null.
            return new IPluginInstance[0];
        }
        private IEnumerable<IPluginInstance> GetInstances(string key)
        {
            if (entries.ContainsKey(key))
            {
                return from entry in entries[key]
                       select entry.Instance;
            }
            return new IPluginInstance[0];
        }
        private class RegistrationEntry
        {
            private IPluginInstance instance;
            private IEnumerable<string> tags;

            public RegistrationEntry(
                IPluginInstance instance,
                IEnumerable<string> tags)
            {
                this.Instance = instance;
                this.Tags = tags;
            }
            public IPluginInstance Instance
            {
                get
                {
                    return instance;
                }
                private set
                {
                    instance = value;
                }
            }
            public IEnumerable<string> Tags
            {
                get
                {
                    return tags;
                }
                private set
                {
                    tags = value;
                }
            }
        }
    }
    [Export]
    internal class PluginSettings : IGroupedNames
    {
        private readonly IDictionary<Severity2, IEnumerable<string>> namesByKey;

        private readonly IEnumerable<string> allNames;

        /// <summary>
        /// The SDK sections a plugin of each kind of system is bound to: every source takes the
        /// common ones, a line array also the line-array ones (the module bindings of
        /// IToolWorkspace).
        /// </summary>
        public PluginSettings()
        {
            // Low and Medium share the same five-name array. Critical and AllNames each get a
            // separate 13-name array: the five common names followed by the eight line-array ones.
            // A Severity2 level not listed here has no entry in the dictionary.
            string[] common = { "Persistence", "UndoHistory", "Units", "SecondaryProperties", "PositionOrientation" };
            string[] lineArray = { "AudienceAreas", "SystemDefinitionFilterData", "LineArrayElements", "LineArrayMechanics", "LineArraySplayAngles", "LineArraySuspension", "LineArraySuspension_v02", "VirtualDSP.ChangeOutCountOp" };
            namesByKey = new Dictionary<Severity2, IEnumerable<string>>
            {
                { Severity2.Low, common },
                { Severity2.Medium, common },
                { Severity2.Critical, common.Concat(lineArray).ToArray() },
            };
            allNames = common.Concat(lineArray).ToArray();
        }

        /// <summary>
        /// Returns the dictionary itself, so changes made through it affect every later reader.
        /// </summary>
        public IDictionary<Severity2, IEnumerable<string>> NamesByKey => namesByKey;
        public IEnumerable<string> AllNames => allNames;
    }
    [Export]
    internal class UndoStackAdapter : S4.SoundSources.IUndoStack
    {
        private readonly UndoRedoHandler undoRedoHandler;
        public UndoStackAdapter(UndoRedoHandler undoRedoHandler)
        {
            this.undoRedoHandler = undoRedoHandler;
        }
        /// <summary>
        /// Each call forwards directly to nlly on the shared handler.
        /// </summary>
        public void CreateCheckpoint()
        {
            this.undoRedoHandler.nlly();
        }
    }
}
