using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A preset choice's filter as a choice group lists it: its name, its display name as the
    /// description, and its channel filters (their transfer functions) as the entries.
    /// </summary>
    internal class FilterEntryLookup : ILookup
    {
        public IEntryInfo2 Lookup(Geometry.FilterDefinition definition)
        {
            Guard.NotNull(definition, "definition");
            return new FilterEntryInfo(definition.Name, definition.DisplayName, definition.Filters.Cast<PathNode>().ToList());
        }

        private sealed class FilterEntryInfo : IEntryInfo2
        {
            public FilterEntryInfo(string name, string description, IList<PathNode> entries)
            {
                Name = name;
                Description = description;
                Entries = entries;
            }

            public string Name { get; }

            public string Description { get; }

            public IList<PathNode> Entries { get; }
        }
    }
}
