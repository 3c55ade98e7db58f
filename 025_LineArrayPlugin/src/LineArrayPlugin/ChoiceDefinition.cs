using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// One choice of a box's input configuration in a system definition (a preset): its name and
    /// the filter definitions it brings, by name.
    /// </summary>
    internal class ChoiceDefinition
    {
        public ChoiceDefinition(string name, IDictionary<string, global::FilterDefinition> filterDefinitions)
        {
            Name = name;
            FilterDefinitions = filterDefinitions;
        }

        public string Name { get; }

        public IDictionary<string, global::FilterDefinition> FilterDefinitions { get; }

        /// <summary>The filter definitions (FilterSelector's name for them).</summary>
        public IDictionary<string, global::FilterDefinition> Filters => FilterDefinitions;

        /// <summary>The filter definitions, as a filter stage's library names them.</summary>
        public IDictionary<string, global::FilterDefinition> Definitions => FilterDefinitions;
    }
}
