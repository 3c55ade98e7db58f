namespace LineArrayPlugin
{
    /// <summary>
    /// One filter of a filter set (ActionRecord): its name (also nrtw), its id, and the filter bank
    /// state it stands for.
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
