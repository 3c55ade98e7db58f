namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;
    using System.IO;

    /// <summary>
    /// Reads the system-definition file at a path, with the library beside it and the files that
    /// library lists (SystemFileLoader.LoadSystemFile).
    /// </summary>
    [Export]
    internal class SystemFileResolver : INameResolver
    {
        public IArchiveEntry Resolve(string name)
        {
            return SystemFileLoader.LoadSystemFile(new FileInfo(name));
        }
    }
}
