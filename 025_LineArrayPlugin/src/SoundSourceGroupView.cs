/*
 * Keeps a flat list of entries, one per path item, rebuilt from the sink's paths once at
 * construction and again whenever the sink raises Changed. Groups whose items all have names
 * starting with the no-input prefix are left out. The remaining groups are numbered from 1 for
 * their labels, while each entry keeps its raw group index as Row. Rebuilds run under a lock on
 * Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Lists the items of all groups that have an input, labelled by group and element.
    /// </summary>
    internal class SoundSourceGroupView : IValueHolder2
    {
        private const string NoInputPrefix = "noinput";

        private readonly IPathSink _sink;

        public SoundSourceGroupView(IPathSink sink)
        {
            Value = new object();
            Entries = new List<IEntry2>();
            _sink = sink;
            _sink.Changed += OnPathsChanged;
            OnPathsChanged();
        }

        /// <summary> The object that guards <see cref="Entries"/>. </summary>
        public object Value { get; private set; }

        /// <summary> Raised when <see cref="Entries"/> has been rebuilt. </summary>
        public event Action Invalidated;

        /// <summary> The listed entries. </summary>
        public IList<IEntry2> Entries { get; private set; }

        private void OnPathsChanged()
        {
            lock (Value)
            {
                IList<IList<IPathItem>> groups = _sink.GetPaths();
                if (!HasChanged(groups))
                {
                    return;
                }
                var entries = new List<IEntry2>();
                int groupNumber = 0;
                for (int row = 0; row < groups.Count; row++)
                {
                    IList<IPathItem> group = groups[row];
                    // All is true for an empty group, so empty groups are skipped too and take no
                    // number. With groups [A], [noinput1], [B, C], the labels are ArrayLabel 1,
                    // ArrayLabel 2 ElementLabel 1 and ArrayLabel 2 ElementLabel 2, with rows 0, 2
                    // and 2.
                    if (!group.All(item => item.Name.StartsWith(NoInputPrefix)))
                    {
                        groupNumber++;
                        for (int count = group.Count, column = 0; column < count; column++)
                        {
                            var key = new SurfaceMaterial(GetLabel(groupNumber, count, column));
                            IPathItem item = group[column];
                            entries.Add(new GroupItem(key, row, column, item));
                        }
                    }
                }
                // Entries is replaced by a new list rather than changed in place, so a reader
                // still holding the old list sees it whole.
                Entries = entries;
            }
            // Raised after the lock is released; the early return above skips it when nothing
            // changed.
            EventHelper.Raise(Invalidated);
        }

        /// <summary>
        /// Compares the items, in path order, with the entries' Values by reference and position;
        /// more or fewer items also count as a change.
        /// </summary>
        private bool HasChanged(IEnumerable<IList<IPathItem>> groups)
        {
            int index = 0;
            foreach (IList<IPathItem> group in groups)
            {
                foreach (IPathItem item in group)
                {
                    if (Entries.Count <= index)
                    {
                        return true;
                    }
                    if (item != Entries[index].Value)
                    {
                        return true;
                    }
                    index++;
                }
            }
            return Entries.Count > index;
        }

        private static string GetLabel(int groupNumber, int count, int column)
        {
            string label = string.Format("{0} {1}", BRASATRA.Focus.Strings.ArrayLabel, groupNumber);
            if (count > 1)
            {
                label += string.Format(" {0} {1}", BRASATRA.Focus.Strings.ElementLabel, column + 1);
            }
            return label;
        }
    }
}
