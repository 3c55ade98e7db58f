namespace LineArrayPlugin
{
    /// <summary>
    /// One filter of a filter set (ActionRecord), chosen by its name (also nrtw).
    /// </summary>
    internal class ActionItem
    {
        public ActionItem(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string nrtw => Name;
    }
}
