using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;

namespace LineArrayPlugin
{
    /// <summary>
    /// The open-file dialog of the main window (project files, system definitions to import):
    /// title (mend), file types (menc), start folder (menf), several files at once (meng); menh
    /// shows it and tells whether files were chosen, tkcz gives them.
    /// </summary>
    internal class FileDialogBuilder
    {
        private readonly List<FileFilter> filters = new List<FileFilter>();
        private readonly List<string> fileNames = new List<string>();
        private string title = string.Empty;
        private string initialDirectory = string.Empty;
        private bool multiselect;

        public IEnumerable<string> tkcz
        {
            get { return fileNames; }
        }

        public void mend(string dialogTitle)
        {
            title = dialogTitle;
        }

        public void menc(IEnumerable<FileFilter> fileFilters)
        {
            filters.Clear();
            filters.AddRange(fileFilters);
        }

        public void menf(string directory)
        {
            initialDirectory = directory;
        }

        public void meng(bool allowSeveral)
        {
            multiselect = allowSeveral;
        }

        public bool menh()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = string.Join("|", filters.Select(filter => filter.ToString()));
                dialog.InitialDirectory = initialDirectory ?? string.Empty;
                dialog.Multiselect = multiselect;
                dialog.CheckFileExists = true;
                fileNames.Clear();
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                fileNames.AddRange(dialog.FileNames);
                return fileNames.Count > 0;
            }
        }
    }

    /// <summary>
    /// Makes the main window's open-file dialogs.
    /// </summary>
    internal interface IFileDialogFactory
    {
        FileDialogBuilder yteg();
    }

    [Export]
    internal class FileDialogFactory : IFileDialogFactory
    {
        public FileDialogBuilder yteg()
        {
            return new FileDialogBuilder();
        }
    }
}
