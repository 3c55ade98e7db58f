namespace LineArrayPlugin
{
    internal partial class AcousticModel
    {
        private DefinitionContent definition;

        /// <summary>What the definition holds beyond its header: its filter sets and versions.</summary>
        public DefinitionContent Definition => definition ?? (definition = new DefinitionContent(this));
    }

    /// <summary>
    /// The content of a system definition as the filter data and the optimizer read it: its filter
    /// sets (Filters; the plainest system-definition file carries none), its versions (the catalog
    /// entries with their input configurations, whose bindings name the filter sets they use) and
    /// the name its channel groups are labelled by (Format).
    /// </summary>
    internal class DefinitionContent
    {
        public DefinitionContent(AcousticModel model)
        {
            Filters = new ActionRecordList();
            Versions = model.Entries;
            Format = model.Name;
        }

        public ActionRecordList Filters { get; }

        public NamedItemList<EaseEntry> Versions { get; }

        public string Format { get; }
    }
}
