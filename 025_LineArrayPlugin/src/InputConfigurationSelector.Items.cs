using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal partial class InputConfigurationSelector
    {
        /// <summary>
        /// An input configuration as a tree item: Path is the configuration's name (what the
        /// speaker port holds), Name its label; Children has one FilterSelector a choice (input),
        /// at the choice's line of the port, showing the port's current filter when this is the
        /// configuration the port holds.
        /// </summary>
        private class InputConfiguration : ITreeItem
        {
            public InputConfiguration(global::InputConfiguration configuration, IDataPort speaker, bool isSelected)
            {
                Path = configuration.Name;
                Name = configuration.Label;
                Children = configuration.Choices.Select((choice, index) => (IMenuEntry)new FilterSelector(choice, speaker, index, isSelected)).ToArray();
            }

            public string Name { get; }

            public string Path { get; }

            public IEnumerable<IMenuEntry> Children { get; }
        }
    }
}
