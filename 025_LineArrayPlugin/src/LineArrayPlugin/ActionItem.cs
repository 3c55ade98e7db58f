namespace LineArrayPlugin
{
    /// <summary>
    /// One filter of a system definition's filter set (ActionRecord.Filters): its name (also
    /// nrtw, the name a box's input configuration chooses it by, and Value, as reports show it),
    /// its id and its filter.
    /// </summary>
    internal class ActionItem
    {
        public ActionItem(string name, string id, FilterState filter)
        {
            Name = name;
            Id = id;
            Filter = filter;
        }

        public string Name { get; }

        public string nrtw => Name;

        /// <summary>What a report shows for the chosen filter: its name.</summary>
        public string Value => Name;

        public string Id { get; }

        public FilterState Filter { get; }
    }
}
