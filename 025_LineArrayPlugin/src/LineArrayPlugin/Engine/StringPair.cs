namespace LineArrayPlugin
{
    /// <summary>
    /// A named configuration of a catalog (a rigging stored with the system definition): its name
    /// and the stream (Content) of its frame and elements.
    /// </summary>
    internal class StringPair
    {
        public StringPair(string name, GroupStream content)
        {
            Name = name;
            Content = content;
        }

        public string Name { get; }

        public GroupStream Content { get; }
    }
}
