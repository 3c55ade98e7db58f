/*
 * Imports a list of files on a background task and then reports the outcome in message boxes.
 * ImportFiles creates the result lists, starts the task, calls StepForward on the stepper and
 * waits. ImportAll loads each file, sorts it into the unsupported, invalid or already-installed
 * list or installs it, and posts each progress update through guiFramework.Invoke. After the wait,
 * ReportResults shows one box per non-empty list and then the database error box if loading
 * failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Geometry;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    internal class FileImportController
    {
        private readonly IEnumerable<string> fileNames;
        private readonly IFileLoader fileItemImporterFactory;
        private readonly IArchiveCodec systemDefinitionManager;
        private readonly GuiFramework guiFramework;
        private readonly IValueChannel<int> progress;
        private readonly IStepper<int> progressController;
        private readonly IMessageBoxFactory messageBoxFactory;
        private readonly IResettable databaseErrorMessageBoxController;
        /// <summary>
        /// This flag is set on the task thread and read only after the task has been waited on.
        /// </summary>
        private bool databaseErrorOccurred;
        private List<string> existingFiles;
        private List<string> unsupportedFiles;
        private List<string> invalidFiles;

        public FileImportController(IEnumerable<string> fileNames, IFileLoader fileItemImporterFactory, IArchiveCodec systemDefinitionManager, GuiFramework guiFramework, IValueChannel<int> progress, IStepper<int> progressController, IMessageBoxFactory messageBoxFactory, IResettable databaseErrorMessageBoxController)
        {
            Guard.NotNull(fileNames, "fileNames");
            Guard.NotNull(fileItemImporterFactory, "fileItemImporterFactory");
            Guard.NotNull(systemDefinitionManager, "systemDefinitionManager");
            Guard.NotNull(guiFramework, "guiFramework");
            Guard.NotNull(progress, "progress");
            Guard.NotNull(progressController, "progressController");
            Guard.NotNull(messageBoxFactory, "messageBoxFactory");
            Guard.NotNull(databaseErrorMessageBoxController, "databaseErrorMessageBoxController");
            this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
            this.fileNames = fileNames;
            this.fileItemImporterFactory = fileItemImporterFactory;
            this.systemDefinitionManager = systemDefinitionManager;
            this.guiFramework = guiFramework;
            this.progress = progress;
            this.progressController = progressController;
            this.messageBoxFactory = messageBoxFactory;
            // ImportAll enumerates fileNames again, so this total matches the number of progress
            // steps only if the sequence yields the same items both times.
            this.progress.Current = this.fileNames.Count();
        }

        public void ImportFiles()
        {
            unsupportedFiles = new List<string>();
            invalidFiles = new List<string>();
            // The task is created unstarted so StepForward can run between Start and Wait. The
            // lists above are created first because the task writes to them.
            using (Task importTask = new Task(new Action(ImportAll)))
            {
                importTask.Start();
                progressController.StepForward();
                importTask.Wait();
            }

            ReportResults();
        }

        private void ImportAll()
        {
            existingFiles = new List<string>();
            foreach (string fileName in fileNames.ToArray())
            {
                try
                {
                    IItemView item = fileItemImporterFactory.LoadFile(fileName);
                    // The checks run in this order, so a file lands under the first test it fails:
                    // not visible goes to unsupported, then a false IsReadOnly goes to invalid,
                    // then an existing title goes to existing. Only a file that passes all three
                    // is installed by Refresh.
                    if (!item.IsVisible)
                    {
                        unsupportedFiles.Add(item.Description);
                        continue;
                    }

                    if (!item.IsReadOnly)
                    {
                        invalidFiles.Add(item.Description);
                        continue;
                    }

                    if (IsAlreadyInstalled(item.Title))
                    {
                        existingFiles.Add(item.Description);
                        continue;
                    }

                    item.Refresh();
                }
                catch (ProjectLoadException)
                {
                    // A project load failure ends the loop, so later files are neither loaded nor
                    // listed. The finally block still counts this file, and FinishProgress still
                    // runs.
                    databaseErrorOccurred = true;
                    break;
                }
                catch (Exception)
                {
                    // Any other failure lists the bare file name, because no item description is
                    // available.
                    unsupportedFiles.Add(Path.GetFileName(fileName));
                }
                finally
                {
                    // This runs on every path, including continue and break, so progress advances
                    // by exactly one for each file attempted.
                    guiFramework.Invoke(new Action(IncrementProgress));
                }
            }

            guiFramework.Invoke(new Action(FinishProgress));
        }

        private bool IsAlreadyInstalled(string title)
        {
            return systemDefinitionManager.Find(title).Exists;
        }

        private void ReportResults()
        {
            // Boxes appear in this fixed order, each only for a non-empty list, with the database
            // error last.
            ReportUnsupportedFiles();
            ReportInvalidFiles();
            ReportExistingFiles();
            ReportDatabaseError();
        }

        private void ReportDatabaseError()
        {
            if (databaseErrorOccurred)
            {
                ShowDatabaseError();
            }
        }

        private void ReportExistingFiles()
        {
            if (existingFiles.Count > 0)
            {
                ShowExistingFiles();
            }
        }

        private void ReportUnsupportedFiles()
        {
            if (unsupportedFiles.Count > 0)
            {
                ShowUnsupportedFiles();
            }
        }

        private void ReportInvalidFiles()
        {
            if (invalidFiles.Count > 0)
            {
                ShowInvalidFiles();
            }
        }

        private void ShowInvalidFiles()
        {
            string header = invalidFiles.Count > 1 ? Strings.InvalidFilesMessagePlural : Strings.InvalidFileMessage;
            ShowFileList(invalidFiles, MessageIcon.Warning, header, Strings.InvalidFilesHint);
        }

        private void ShowUnsupportedFiles()
        {
            string header = unsupportedFiles.Count > 1 ? Strings.UnsupportedFilesMessagePlural : Strings.UnsupportedFileMessage;
            ShowFileList(unsupportedFiles, MessageIcon.Warning, header, Strings.UnsupportedFilesHint);
        }

        private void ShowDatabaseError()
        {
            databaseErrorMessageBoxController.ShowMessage();
        }

        private void ShowExistingFiles()
        {
            string header = existingFiles.Count > 1 ? Strings.ExistingFilesMessagePlural : Strings.ExistingFileMessage;
            ShowFileList(existingFiles, MessageIcon.Information, header, "");
        }

        private void ShowFileList(IEnumerable<string> files, MessageIcon icon, string header, string hint = "")
        {
            string moreFiles = "";
            string[] shownFiles = files.ToArray();
            int fileCount = shownFiles.Length;
            // More than six names are cut to the first five, an ellipsis and a count line. For
            // eight files the box lists five names, "...", and MoreFilesFormat filled with 8.
            // Exactly six names are all shown.
            if (fileCount > 6)
            {
                shownFiles = shownFiles.Take(5).Concat(new string[] { "..." }).ToArray();
                moreFiles = Environment.NewLine + string.Format(Strings.MoreFilesFormat, fileCount);
            }

            // The header comes first and each name follows on its own line. A non-empty hint is
            // added after a blank line, so existing files, which pass an empty hint, get none.
            string text = shownFiles.Aggregate(header, (current, next) => string.Format("{0}{1}{2}", current, Environment.NewLine, next)) + moreFiles;
            if (!string.IsNullOrEmpty(hint))
            {
                text = text + Environment.NewLine + Environment.NewLine + hint;
            }

            MessageBox messageBox = messageBoxFactory.Create();
            messageBox.Icon = icon;
            messageBox.Caption = Strings.ImportCaption;
            messageBox.Text = text;
            messageBox.Show();
        }

        private void IncrementProgress()
        {
            progress.Previous = progress.Previous + 1;
        }

        private void FinishProgress()
        {
            progressController.StepBack();
        }
    }
}
