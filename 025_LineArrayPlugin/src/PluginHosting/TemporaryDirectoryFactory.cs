using System;
using System.ComponentModel.Composition;
using System.IO;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes a new, empty directory under the user's temporary folder for the plugin files of one
    /// loader, and removes it again when the loader is done.
    /// </summary>
    [Export]
    internal class TemporaryDirectoryFactory
    {
        public DirectoryInfo CreateDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "LineArrayPlugins", Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Deletes the directory with its files. Plugin files still loaded into the process cannot
        /// be deleted; they stay until the next start.
        /// </summary>
        public void DisposeDirectoryToBeRenderedTempDirectory(DirectoryInfo directory)
        {
            try
            {
                if (directory.Exists)
                {
                    directory.Delete(true);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
