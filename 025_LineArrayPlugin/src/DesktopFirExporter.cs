/*
 * Writes project snapshots into a folder the user picks. A folder dialog opens at the desktop, and
 * if it is confirmed each project is turned into a snapshot by the snapshot factory. The snapshot
 * is written into the project's own subfolder as one main file plus one file per attribute entry.
 * All file access goes through the IFileSystem abstraction.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO.Abstractions;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    [Export]
    internal class DesktopFirExporter : IDispatcher
    {
        private readonly IFileSystem fileSystem;
        private readonly jbwr dialogFactory;
        private readonly ISnapshotFactory snapshotFactory;

        public DesktopFirExporter(IFileSystem fileSystem, 
                            jbwr dialogFactory,
                            ISnapshotFactory snapshotFactory)
        {
            this.fileSystem = fileSystem;
            this.dialogFactory = dialogFactory;
            this.snapshotFactory = snapshotFactory;
        }

        /// <summary>
        /// Each project gets its own subfolder named "Name.Author.Version", with the first two parts
        /// lower-cased. CreateDirectory does not fail for an existing folder, and WriteAllBytes
        /// replaces existing files.
        /// </summary>
        public void Dispatch(IEnumerable<ProjectFile> projects)
        {
            var folderDialog = this.dialogFactory.sjml();
            folderDialog.dvjq(System.Environment.SpecialFolder.Desktop);
            folderDialog.dvjp(Strings.setf);
            // Cancelling the dialog returns before any folder or file is created.
            if (!folderDialog.dvjr())
                return;
            var directoryPath = folderDialog.pvdo;
            foreach (var project in projects)
            {
                // For Name "Main", Author "Lab" and Version 2 the folder is "main.lab.2". ToLower
                // uses the current culture, and projects whose name and author differ only in case
                // share one folder.
                var systemDirectory = project.Name.ToLower() + "." + project.Author.ToLower() + "." + project.Version;
                var fullSystemDirectoryPath = this.fileSystem.Path.Combine(directoryPath, systemDirectory);
                this.fileSystem.Directory.CreateDirectory(fullSystemDirectoryPath);

                this.WriteSnapshot(fullSystemDirectoryPath, this.snapshotFactory.Snapshot(project));
            }
        }

        /// <summary>
        /// The main file is named by the snapshot's Comment and holds Data. Each Attributes entry
        /// becomes a file beside it, named by its key and holding its value.
        /// </summary>
        private void WriteSnapshot(string speakerExportPath, IArchiveEntry speakerInterface)
        {
            var mainFilePath = this.fileSystem.Path.Combine(speakerExportPath, speakerInterface.Comment);
            this.fileSystem.File.WriteAllBytes(mainFilePath, speakerInterface.Data);
            foreach (var attachment in speakerInterface.Attributes)
            {
                var attachmentPath = this.fileSystem.Path.Combine(speakerExportPath, attachment.Key);
                this.fileSystem.File.WriteAllBytes(attachmentPath, attachment.Value);
            }
        }
    }
}
