using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The save-file dialog of the exports and of "save project as": the file types offered
    /// (ywfe / SetFilters) and the one preselected (ywff), whether the chosen type's extension is
    /// added to a bare name (ywfg), the title (ywfh), the start folder (ywfi) and the suggested
    /// name (ywfj). ywfk / ShowDialog shows it and tells whether the user confirmed; then gilx /
    /// FileName is the chosen path and gils the chosen file type.
    /// </summary>
    public class ExportDialog
    {
        private readonly List<FileFilter> filters = new List<FileFilter>();
        private FileFilter preselected;
        private bool addExtension = true;
        private string title = "";
        private string initialDirectory = "";
        private string suggestedName = "";

        public FileFilter gils { get; private set; }

        public string gilx { get; private set; } = "";

        public string FileName => gilx;

        public void ywfe(IEnumerable<FileFilter> fileTypes)
        {
            filters.Clear();
            filters.AddRange(fileTypes);
        }

        public void SetFilters(IEnumerable<FileFilter> fileTypes)
        {
            ywfe(fileTypes);
        }

        public void ywff(FileFilter fileType)
        {
            preselected = fileType;
        }

        public void ywfg(bool addsExtension)
        {
            addExtension = addsExtension;
        }

        public void ywfh(string dialogTitle)
        {
            title = dialogTitle ?? "";
        }

        public void ywfi(string directory)
        {
            initialDirectory = directory ?? "";
        }

        public void ywfj(string fileName)
        {
            suggestedName = fileName ?? "";
        }

        public bool ShowDialog()
        {
            return ywfk();
        }

        public bool ywfk()
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Title = title;
                dialog.FileName = suggestedName;
                dialog.InitialDirectory = initialDirectory;
                dialog.AddExtension = addExtension;
                dialog.RestoreDirectory = true;
                dialog.Filter = string.Join("|", filters.Select(ToFilterText));
                int index = preselected == null ? -1 : filters.IndexOf(preselected);
                dialog.FilterIndex = index < 0 ? 1 : index + 1;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                gilx = dialog.FileName;
                gils = filters.Count == 0 ? null : filters[Math.Min(Math.Max(dialog.FilterIndex, 1), filters.Count) - 1];
                return true;
            }
        }

        // "Description (*.ext)|*.ext", the form the WinForms dialogs take.
        private static string ToFilterText(FileFilter fileType)
        {
            return fileType.ToString();
        }
    }

    /// <summary>
    /// The folder dialog of the exports that write a folder of files: the root folder (dvjq), the
    /// text above the tree (dvjp); dvjr shows it and tells whether the user confirmed, then pvdo is
    /// the chosen folder.
    /// </summary>
    public class FolderDialog
    {
        private Environment.SpecialFolder root = Environment.SpecialFolder.Desktop;
        private string description = "";

        public string pvdo { get; private set; } = "";

        public void dvjq(Environment.SpecialFolder rootFolder)
        {
            root = rootFolder;
        }

        public void dvjp(string text)
        {
            description = text ?? "";
        }

        public bool dvjr()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.RootFolder = root;
                dialog.Description = description;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                pvdo = dialog.SelectedPath;
                return true;
            }
        }
    }

    /// <summary>Makes the dialogs (and message boxes) the views show, by type.</summary>
    public interface DialogFactory
    {
        T Create<T>();

        T uaxr<T>();
    }

    /// <summary>Makes the save-file dialog of an export.</summary>
    public interface IViewSettings
    {
        ExportDialog yvwj();
    }

    /// <summary>Makes the folder dialog of an export.</summary>
    public interface jbwr
    {
        FolderDialog sjml();
    }

    /// <summary>
    /// The dialog factory the container registers: each call makes a new dialog of the type asked.
    /// </summary>
    public class ExportDialogImpl : DialogFactory, IViewSettings, jbwr
    {
        public T Create<T>()
        {
            return Activator.CreateInstance<T>();
        }

        public T uaxr<T>()
        {
            return Activator.CreateInstance<T>();
        }

        public ExportDialog yvwj()
        {
            return new ExportDialog();
        }

        public FolderDialog sjml()
        {
            return new FolderDialog();
        }
    }
}
