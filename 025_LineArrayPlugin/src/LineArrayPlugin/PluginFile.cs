namespace LineArrayPlugin
{
    /// <summary>
    /// A file packed into a system definition (a plug-in's assembly, its config.xml or
    /// plug-in_specification.xml): its name and its bytes.
    /// </summary>
    internal class PluginFile
    {
        public PluginFile(string name, byte[] content)
        {
            Name = name;
            Content = content;
        }

        public string Name { get; }

        public byte[] Content { get; }

        public string khik => Name;

        public byte[] khij => Content;
    }

    /// <summary>The files packed into a system definition.</summary>
    internal class abjr : ItemList<PluginFile>
    {
    }
}
