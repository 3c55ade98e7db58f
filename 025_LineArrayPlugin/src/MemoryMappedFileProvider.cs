/*
 * Creates temporary files in a CalculationCache folder under the temp location, sizes them and
 * maps them into memory to store calculation results. The constructor makes sure the folder exists
 * and clears old files from it. Map adds one new file and one mapping per call. Dispose closes all
 * mappings and then deletes the files this instance created.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1600
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// Provider of memory mapped files in the temp folder, to be imported.
    /// </summary>
    [Export]
    public class MemoryMappedFileProvider : IMappedFileSource, IDisposable
    {
        private const string CacheFolderName = "CalculationCache";
        private readonly HashSet<FileInfo> createdFiles = new HashSet<FileInfo>();
        private readonly IUnitInfo tempFolderInformation;

        private List<MemoryMappedFile> mappedFilesValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryMappedFileProvider" /> class.
        /// </summary>
        /// <param name="tempFolderInformation">The temp folder information.</param>
        public MemoryMappedFileProvider(IUnitInfo tempFolderInformation)
        {
            Guard.NotNull(tempFolderInformation, "tempFolderInformation");
            this.tempFolderInformation = tempFolderInformation;
            MappedFiles = new List<MemoryMappedFile>();
            PrepareFolder();
        }

        private List<MemoryMappedFile> MappedFiles
        {
            get
            {
                return mappedFilesValue;
            }

            set
            {
                mappedFilesValue = value;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Mappings are disposed first so the files are no longer held open by them when
            // deletion is attempted.
            this.DisposeMappedFiles();
            DeleteFiles(this.createdFiles);
        }

        /// <inheritdoc />
        public MemoryMappedFile Map(long size)
        {
            // A fresh GUID name on each call keeps the files from separate Map calls apart.
            var name = Guid.NewGuid().ToString();
            var path = Path.Combine(tempFolderInformation.Symbol, CacheFolderName, name);

            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // SetLength gives the file its full size up front; CreateFromFile then maps the
                // whole file, so the mapping's capacity equals size.
                stream.SetLength(size);
                stream.Close();
            }

            this.createdFiles.Add(new FileInfo(path));
            var mappedFile = MemoryMappedFile.CreateFromFile(path);
            this.MappedFiles.Add(mappedFile);
            return mappedFile;
        }

        private void DisposeMappedFiles()
        {
            foreach (var mappedFile in MappedFiles)
            {
                mappedFile.Dispose();
            }
        }

        private void PrepareFolder()
        {
            var folder = new DirectoryInfo(tempFolderInformation.Symbol + CacheFolderName);
            if (folder.Exists == false)
            {
                folder.Create();
            }
            else
            {
                DeleteFiles(folder.GetFiles());
            }
        }

        private static void DeleteFiles(IEnumerable<FileInfo> files)
        {
            foreach (var file in files)
            {
                try
                {
                    // Files accessed within the last half second are skipped and delete failures
                    // are swallowed, so both the startup cleanup and Dispose can leave files
                    // behind.
                    if (DateTime.Now - file.LastAccessTime > TimeSpan.FromSeconds(0.5))
                    {
                        file.Delete();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
