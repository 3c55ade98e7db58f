/*
 * Reports whether a .dll file exists beside a given path, checked through the injected
 * IFileSystem.
 */
using System.ComponentModel.Composition;
using System.IO.Abstractions;
using S4.Sync;

namespace LineArrayPlugin
{
    [Export]
    internal class DllFileChecker : INameCheck
    {
        private readonly IFileSystem fileSystem;

        public DllFileChecker(IFileSystem fileSystem)
        {
            Guard.NotNull(fileSystem, "fileSystem");
            this.fileSystem = fileSystem;
        }

        public bool DllExists(string path)
        {
            // For example, "speaker.gll" becomes "speaker.dll".
            var dllPath = fileSystem.Path.ChangeExtension(path, "dll");
            var exists = fileSystem.File.Exists(dllPath);
            return exists;
        }
    }
}
