// An input of a box's input configuration (FilterSelector's InputDefinition: Name, Filters) is
// a ChoiceDefinition.
global using InputDefinition = LineArrayPlugin.ChoiceDefinition;

namespace LineArrayPlugin
{
    /// <summary>
    /// A filter definition as a menu option: Label is its display name, Tooltip its name (what
    /// FilterSelector stores in the speaker port).
    /// </summary>
    internal class FilterDefinitionInfo : IDisplayable
    {
        public FilterDefinitionInfo(global::FilterDefinition definition)
        {
            Guard.NotNull(definition, "definition");
            Definition = definition;
        }

        public global::FilterDefinition Definition { get; }

        public string Label => Definition.DisplayName;

        public string Tooltip => Definition.Name;
    }
}
