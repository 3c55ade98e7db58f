namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// What a dialog host shows: its title, the view inside, the name its size and place are kept
    /// under, and whether its size is fixed.
    /// </summary>
    public class DialogDefinition
    {
        public DialogDefinition(string title, object view, string name, bool fixedSize)
        {
            Title = title;
            View = view;
            Name = name;
            FixedSize = fixedSize;
        }

        public string Title { get; private set; }

        public object View { get; private set; }

        public string Name { get; private set; }

        public bool FixedSize { get; private set; }
    }

    /// <summary>
    /// A dialog window around a view: Show opens it, Close closes it, CloseRequested tells that
    /// the user asked to close it.
    /// </summary>
    public interface IResizableHost
    {
        event Action CloseRequested;

        void Show();

        void Close();
    }

    /// <summary>
    /// One system definition offered for import, as the import dialog lists it.
    /// </summary>
    public class ImportItemModel
    {
        public bool CanBeImported { get; set; }

        public bool IsCompatible { get; set; }

        public string NameWithVersion { get; set; }

        public string Manufacturer { get; set; }

        public string TypeName { get; set; }

        public string SoundSourceType { get; set; }

        public Image Picture { get; set; }
    }

    /// <summary>
    /// The import dialog's view: ImportRequested gives the NameWithVersion of the item to import.
    /// </summary>
    public interface IImportView
    {
        event Action<string> ImportRequested;

        event Action ImportAllRequested;

        event Action CloseRequested;

        object View { get; }

        void DisableImportAll();
    }

    public interface IImportViewFactory
    {
        IImportView CreateImportView(IEnumerable<ImportItemModel> items);
    }

    internal partial class ImportDialogController
    {
        private readonly IAuditLogger modalHostControllerFactory;

        private IResizableHost modalHostController;
    }

    internal partial class ManageSystemDefinitionsController
    {
        private IResizableHost modalHostController;
    }
}

namespace Geometry
{
    public interface IManageSystemDefinitionsViewFactory
    {
        BRASATRA.Focus.GUI.Interfaces.IManageSystemDefinitionsView CreateView();
    }
}
