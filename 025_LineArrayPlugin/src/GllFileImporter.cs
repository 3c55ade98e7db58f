/*
 * Imports every .gll file found recursively under the given directories, then removes the files it
 * imported. The constructor fixes the candidate list once, so CandidateFileCount is known before
 * Run. Run loads each file, refreshes the loaded item when the query factory finds nothing under
 * its title, and reports progress through events. After Finished is raised, the imported files and
 * any of their directories left empty are deleted.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1600
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Abstractions;
    using System.Linq;

    internal class GllFileImporter : IBatchImporter
    {
        private readonly string[] candidateFiles;
        private readonly IFileSystem fileSystem;
        private readonly IFileLoader fileLoader;
        private readonly IQueryObjectFactory queryFactory;
        private List<string> importedFiles;
        private HashSet<string> importedDirectories;

        public GllFileImporter(IFileSystem fileSystem, IEnumerable<string> inputDirectories, IFileLoader fileItemImporterFactory, IQueryObjectFactory queryObjectFactory)
        {
            Guard.NotNull(fileSystem, nameof(fileSystem));
            Guard.NotNull(inputDirectories, nameof(inputDirectories));
            Guard.NotNull(fileItemImporterFactory, nameof(fileItemImporterFactory));
            Guard.NotNull(queryObjectFactory, nameof(queryObjectFactory));
            this.fileSystem = fileSystem;
            fileLoader = fileItemImporterFactory;
            queryFactory = queryObjectFactory;
            // ToArray runs the search eagerly, once per importer; files that appear later are not
            // picked up.
            candidateFiles = inputDirectories.SelectMany(FindGllFiles).ToArray();
        }

        public int CandidateFileCount
        {
            get
            {
                return candidateFiles.Length;
            }
        }

        public event Action<string> FileStarted;

        public event Action<int> FilesProcessed;

        public event Action Finished;

        public event Action<Exception> ErrorOccurred;

        public void Run()
        {
            var processed = 0;
            // Both collections are reset on each Run, so deletion covers only files imported by
            // this run.
            importedDirectories = new HashSet<string>();
            importedFiles = new List<string>();
            foreach (var file in candidateFiles)
            {
                EventHelper.Raise(FileStarted, Path.GetFileName(file));
                try
                {
                    var item = fileLoader.LoadFile(file);
                    if (queryFactory.Query(item.Title).FindFirst() == null)
                    {
                        item.Refresh();
                    }

                    // Only files that loaded without an exception reach this line, so files that
                    // fail to parse or that raise errors are never deleted.
                    importedFiles.Add(file);
                    importedDirectories.Add(Path.GetDirectoryName(file));
                }
                catch (ProjectLoadException)
                {
                    // Ignore if file could not be parsed
                }
                catch (Exception exception)
                {
                    EventHelper.Raise(ErrorOccurred, exception);
                }

                // Raised for every candidate whatever the outcome, with a running count; for
                // example, 3 after the third file.
                EventHelper.Raise(FilesProcessed, ++processed);
            }

            EventHelper.Raise(Finished);
            DeleteImportedFiles();
        }

        private void DeleteImportedFiles()
        {
            foreach (var file in importedFiles)
            {
                fileSystem.File.Delete(file);
            }

            // Longest paths come first, and the lazy Where tests emptiness only when each
            // directory is reached. If "in/a/b" and "in/a" both held imported files, "in/a/b" is
            // removed before "in/a" is tested.
            foreach (var directory in importedDirectories.OrderByDescending(path => path.Length).Where(IsEmptyDirectory))
            {
                fileSystem.Directory.Delete(directory);
            }
        }

        private IEnumerable<string> FindGllFiles(string directory)
        {
            return fileSystem.Directory.GetFiles(directory, "*.gll", SearchOption.AllDirectories);
        }

        private bool IsEmptyDirectory(string directory)
        {
            return !fileSystem.Directory.GetFileSystemEntries(directory).Any();
        }
    }
}
