namespace LineArrayPlugin
{
    internal partial class EaseCatalog
    {
        /// <summary>The definition's filter sets (its Definition's Filters), found by name.</summary>
        public ActionRecordList Records => model.Definition.Filters;

        /// <summary>
        /// The riggings stored with the definition, found by name. The system-definition file
        /// carries none, so the list is empty.
        /// </summary>
        public NamedItemList<StringPair> Presets { get; } = new NamedItemList<StringPair>(preset => preset.Name);
    }
}
