using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal partial class InputConfigurationSelector
    {
        /// <summary>
        /// An input configuration as a tree item: Path is the configuration's name (what the
        /// speaker port holds), Name its label; Children has one entry a choice, whose options are
        /// the choice's filter definitions. Choosing an option writes its name to the port at the
        /// choice's index.
        /// </summary>
        private class InputConfiguration : ITreeItem
        {
            public InputConfiguration(global::InputConfiguration configuration, IDataPort speaker, bool isSelected)
            {
                Path = configuration.Name;
                Name = configuration.Label;
                IsSelected = isSelected;
                Children = configuration.Choices.Select((choice, index) => (IMenuEntry)new ChoiceEntry(choice, index, speaker)).ToArray();
            }

            public string Name { get; }

            public string Path { get; }

            public bool IsSelected { get; }

            public IEnumerable<IMenuEntry> Children { get; }
        }

        private class ChoiceEntry : IMenuEntry
        {
            private readonly int index;
            private readonly IDataPort speaker;
            private IDisplayable defaultOption;

            public ChoiceEntry(ChoiceDefinition choice, int index, IDataPort speaker)
            {
                this.index = index;
                this.speaker = speaker;
                Caption = choice.Name;
                Options = choice.FilterDefinitions.Values.Select(definition => (IDisplayable)new FilterOption(definition)).ToArray();
            }

            public event Action Activated;

            public string Caption { get; }

            public IEnumerable<IDisplayable> Options { get; }

            public IDisplayable DefaultOption
            {
                get { return defaultOption; }
                set
                {
                    defaultOption = value;
                    FilterOption option = value as FilterOption;
                    if (option != null)
                    {
                        speaker.Write(index, option.Definition.Name);
                    }
                    EventHelper.Raise(Activated);
                }
            }
        }

        private class FilterOption : IDisplayable
        {
            public FilterOption(global::FilterDefinition definition)
            {
                Definition = definition;
            }

            public global::FilterDefinition Definition { get; }

            public string Label => Definition.DisplayName;

            public string Tooltip => Definition.Name;
        }
    }
}
