/*
 * Holds a labelled list of element Guids and compares it with lists of elements. The checks are
 * whether the counts agree and whether every Guid, or every element, is found on the other side.
 * RemoveMissing prunes Guids that no zone layout holds any more. Load and Save persist the label
 * and ids in a DataStore under keys built from a prefix, and CompareLabels orders sets by label.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class LabeledGuidSet : ObjectBase
    {
        private readonly List<Guid> guids;

        private string label;

        public LabeledGuidSet()
            : base()
        {
            this.label = "";
            this.guids = new List<Guid>();
        }

        public List<Guid> GuidList
        {
            get
            {
                return guids;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        /// <summary>
        /// Returns null for a null or empty list of sets; otherwise it returns the first set with
        /// the same count whose every Guid matches some element Id. Duplicates can pass: the Guids
        /// [a, a] match the elements [a, b].
        /// </summary>
        public static LabeledGuidSet FindFirstMatch(List<LabeledGuidSet> sets, List<IElement2> elements)
        {
            if (sets == null || sets.Count <= 0)
            {
                return null;
            }

            return sets.Where(set => set.GuidList.Count == elements.Count)
                .Select(set => new
                {
                    Set = set,
                    Matches = set.GuidList.Select(guid => elements.Any(element => guid == element.Id)).All(match => match),
                })
                .Where(entry => entry.Matches)
                .Select(entry => entry.Set)
                .FirstOrDefault();
        }

        public bool ContainsRequirement(IElement2 element)
        {
            if (element == null)
            {
                return false;
            }

            return this.GuidList.Contains(element.Id);
        }

        /// <summary>
        /// Gathers the Ids of every element in each zone's Layout, then drops Guids not among them.
        /// Returns true if anything was removed.
        /// </summary>
        public bool RemoveMissing(List<AudienceZoneBase> zones)
        {
            List<Guid> knownGuids = new List<Guid>();
            foreach (AudienceZoneBase zone in zones)
            {
                for (int i = 0; i < zone.Layout.Count; ++i)
                {
                    knownGuids.Add(zone.Layout.GetElement(i).Id);
                }
            }

            bool removed = false;

            // The loop runs backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (int i = guids.Count - 1; i >= 0; --i)
            {
                if (!knownGuids.Contains(guids[i]))
                {
                    guids.RemoveAt(i);
                    removed = true;
                }
            }

            return removed;
        }

        public bool MatchesAll(List<IElement2> elements)
        {
            // The reverse of FindFirstMatch's test: the counts must be equal and every element's
            // Id must be in the list.
            return elements != null && elements.Count == GuidList.Count && elements.All(this.ContainsRequirement);
        }

        public static int CompareLabels(LabeledGuidSet first, LabeledGuidSet second)
        {
            // Usable as a Comparison for List.Sort. string.Compare ranks a null label before any
            // string.
            return string.Compare(first.Label, second.Label);
        }

        public void Load(DataStore store, string prefix)
        {
            // The current label is the default when the key is missing. The Guid list is always
            // cleared first.
            label = store.miuk(prefix + ".Label", label);
            guids.Clear();
            int num = store.miuk(prefix + ".Count", 0);
            for (int index = 0; index < num; ++index)
            {
                string defaultValue = Guid.Empty.ToString();
                Guid guid = new Guid(store.miuk(prefix + ".Guid[" + index.ToString() + "]", defaultValue));
                // Empty Guids, which include entries missing from the store, are skipped, so fewer
                // ids than ".Count" can be loaded.
                if (guid != Guid.Empty)
                {
                    guids.Add(guid);
                }
            }
        }

        public void Save(DataStore store, string prefix)
        {
            // Writes the same ".Label", ".Count" and ".Guid[i]" keys that Load reads.
            store.miuz(prefix + ".Label", Label);
            store.miuz(prefix + ".Count", guids.Count);
            for (int i = 0; i < guids.Count; ++i)
            {
                store.miuz(prefix + ".Guid[" + i.ToString() + "]", guids[i].ToString());
            }
        }

        public override string ToString()
        {
            return this.Label;
        }
    }
}
