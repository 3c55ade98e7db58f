namespace LineArrayPlugin
{
    /// <summary>
    /// One filter of a system definition's filter set (ActionRecord.Filters): its name (also
    /// nrtw, the name a box's input configuration chooses it by), its id and its filter.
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

        public string Id { get; }

        public FilterState Filter { get; }
    }
}
