namespace LineArrayPlugin
{
    /// <summary>
    /// One frame kind offered by the array frame list of the system parameter panel: the id it is
    /// matched by (the kind's label) and the name the list shows (its tooltip).
    /// </summary>
    internal class ItemEntry
    {
        public ItemEntry(string id, string name)
        {
            PaDspModeId = id;
            PaDspModeName = name;
        }

        public string PaDspModeId { get; }

        public string PaDspModeName { get; }

        public override string ToString() => PaDspModeName;
    }
}
