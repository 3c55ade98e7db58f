using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// An input of a box type (IGeometry.Channels): its name and the ways it feeds (the records
    /// its bindings select).
    /// </summary>
    internal class ElementChannel
    {
        public ElementChannel(string name, IEnumerable<string> items)
        {
            Name = name;
            Items = new List<string>(items);
        }

        public string Name { get; }

        public IList<string> Items { get; }
    }

    /// <summary>
    /// The boxes stacked on an element (ArrayElement.Stack): each entry is fed through a channel.
    /// </summary>
    internal class ElementStack
    {
        public IList<StackEntry> Entries { get; } = new List<StackEntry>();
    }

    /// <summary>A box stacked on an element, and the channel that feeds it.</summary>
    internal class StackEntry
    {
        public StackEntry(ElementChannel channel)
        {
            Channel = channel;
        }

        public ElementChannel Channel { get; }
    }
}
