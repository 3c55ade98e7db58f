using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A named input configuration of a box in the catalog (also nrtw): its bindings (also dogy
    /// and FilterParamSets), one a label or filter slot.
    /// </summary>
    internal class ActionGroup
    {
        public ActionGroup(string name, IEnumerable<ActionBinding> bindings)
        {
            Name = name;
            Bindings = new ItemList<ActionBinding>();
            foreach (var binding in bindings)
                Bindings.Add(binding);
        }

        public string Name { get; }

        public string nrtw => Name;

        /// <summary>The key the catalog finds the group by: its name.</summary>
        public string Id => Name;

        public ItemList<ActionBinding> Bindings { get; }

        public ItemList<ActionBinding> dogy => Bindings;

        public ItemList<ActionBinding> FilterParamSets => Bindings;
    }

    /// <summary>
    /// A binding of a configuration: ordered pairs of a key (a folder or entry name) and the
    /// record (filter) it selects. The two-out forms give the first pair.
    /// </summary>
    internal class ActionBinding
    {
        private readonly List<KeyValuePair<string, string>> pairs;

        public ActionBinding(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            this.pairs = pairs.ToList();
        }

        public IEnumerable<string> GetKeys()
        {
            return pairs.Select(pair => pair.Key).ToList();
        }

        public IEnumerable<string> dtjs()
        {
            return GetKeys();
        }

        public void GetNames(out string key, out string record)
        {
            if (pairs.Count == 0)
            {
                key = "";
                record = "";
                return;
            }
            key = pairs[0].Key;
            record = pairs[0].Value;
        }

        public void dtjs(out string key, out string record)
        {
            GetNames(out key, out record);
        }

        /// <summary>The input the binding feeds (its first key; "noinput" for none).</summary>
        public string dyfj
        {
            get
            {
                GetNames(out var key, out _);
                return key;
            }
        }

        /// <summary>The binding's name as a report shows it: the input it feeds (dyfj).</summary>
        public string Name => dyfj;

        public void Split(out string key, out string record)
        {
            GetNames(out key, out record);
        }

        /// <summary>Sets id to the record bound to key; leaves it unchanged when key is not bound.</summary>
        public void GetFilterId(string key, ref string id)
        {
            foreach (var pair in pairs)
            {
                if (pair.Key == key)
                {
                    id = pair.Value;
                    return;
                }
            }
        }
    }
}
