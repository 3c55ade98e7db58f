namespace LineArrayPlugin
{
    internal partial class EaseCatalog
    {
        /// <summary>The definition's filter sets (its Definition's Filters), found by name.</summary>
        public ActionRecordList Records => model.Definition.Filters;

        /// <summary>The riggings stored with the definition (its presets), found by name.</summary>
        public NamedItemList<StringPair> Presets { get; } = new NamedItemList<StringPair>(preset => preset.Name);
    }
}
