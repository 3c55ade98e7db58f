/*
 * Declares the data and view contracts of the system-definition import dialog. ImportItemModel
 * carries what the dialog lists for one definition, IImportView raises the user's requests back to
 * its controller, and IImportViewFactory builds a view from the items to list. The partial
 * controller and factory classes here gain an IAuditLogger field and a ModalHost field.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// One system definition offered for import, as the import dialog lists it.
    /// </summary>
    public class ImportItemModel
    {
        /// <summary>
        /// CanBeImported and IsCompatible are set separately; nothing here ties one to the other.
        /// </summary>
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
        /// <summary>
        /// The view receives its whole item list when it is created.
        /// </summary>
        IImportView CreateImportView(IEnumerable<ImportItemModel> items);
    }

    internal partial class ImportDialogController
    {
        private readonly IAuditLogger modalHostControllerFactory;

        private ModalHost modalHostController;
    }

    internal partial class ImportDialogControllerFactory
    {
        private readonly IAuditLogger modalHostControllerFactory;
    }

    internal partial class ManageSystemDefinitionsControllerFactory
    {
        private readonly IAuditLogger modalHostControllerFactory;
    }

    internal partial class ManageSystemDefinitionsController
    {
        private ModalHost modalHostController;
    }
}

namespace Geometry
{
    public interface IManageSystemDefinitionsViewFactory
    {
        BRASATRA.Focus.GUI.Interfaces.IManageSystemDefinitionsView CreateView();
    }
}
