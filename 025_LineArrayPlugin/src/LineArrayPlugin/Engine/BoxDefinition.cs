using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// A box of a decoded system definition as the line array's views read it: its type name and
    /// its input configurations by name. A configuration's choices are the catalog's bindings of
    /// it, in order, each offering the records its keys select, by name.
    /// </summary>
    internal class BoxDefinition
    {
        public BoxDefinition(EaseEntry entry)
        {
            Name = entry.Name;
            InputConfigurations = new Dictionary<string, InputConfiguration>();
            foreach (ActionGroup group in entry.Groups)
            {
                InputConfigurations[group.Name] = new InputConfiguration(group.Name, group.Name, group.Bindings.Select(ToChoice).ToList());
            }
            // A box the definition gives no configuration has one without choices, under the
            // empty name its elements then carry (ParameterSynchronizer).
            if (InputConfigurations.Count == 0)
                InputConfigurations[""] = new InputConfiguration("", "", new List<ChoiceDefinition>());
        }

        public string Name { get; }

        public IDictionary<string, InputConfiguration> InputConfigurations { get; }

        private static ChoiceDefinition ToChoice(ActionBinding binding)
        {
            var definitions = new Dictionary<string, global::FilterDefinition>();
            foreach (string key in binding.GetKeys())
            {
                string record = "";
                binding.GetFilterId(key, ref record);
                definitions[record] = new global::FilterDefinition(record, record, null);
            }
            return new ChoiceDefinition(binding.GetKeys().FirstOrDefault() ?? "", definitions);
        }
    }
}
