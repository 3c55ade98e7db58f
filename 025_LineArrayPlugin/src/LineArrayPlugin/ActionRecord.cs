namespace LineArrayPlugin
{
    /// <summary>
    /// A named filter set of a system definition: its Id, and the filters (ActionItem) a box's
    /// input configuration may choose from by name (Filters; also Items and fdcl).
    /// </summary>
    internal class ActionRecord
    {
        public ActionRecord(string name, string id)
        {
            Name = name;
            Id = id;
            Filters = new NamedItemList<ActionItem>(item => item.Name);
        }

        public string Name { get; }

        public string Id { get; }

        public NamedItemList<ActionItem> Filters { get; }

        public NamedItemList<ActionItem> Items => Filters;

        public NamedItemList<ActionItem> fdcl => Filters;
    }

    /// <summary>The filter sets of a catalog, found by name (Find, also uskh).</summary>
    internal class ActionRecordList : NamedItemList<ActionRecord>
    {
        public ActionRecordList()
            : base(record => record.Name)
        {
        }
    }
}
