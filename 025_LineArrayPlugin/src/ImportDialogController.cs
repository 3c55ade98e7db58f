/*
 * Runs an import dialog over a list of IItemView entries. Refresh maps each entry to an
 * ImportItemModel, builds the import view and a resizable host, and shows it. Importing one item
 * removes it from the list and calls its Refresh. Import-all closes the host first and then
 * imports each item that is both visible and read-only, and the import-all button is disabled once
 * none remains.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using BRASATRA.Focus;

    using System;
    using System.Linq;
    using System.Collections.Generic;

    internal partial class ImportDialogController : IRefreshable2
    {
        private readonly IImportViewFactory viewFactory;

        private readonly IList<IItemView> importer;

        private IImportView sessionController;

        public ImportDialogController(IAuditLogger modalHostControllerFactory, IImportViewFactory viewFactory, IEnumerable<IItemView> importer)
        {
            Guard.NotNull(modalHostControllerFactory, "modalHostControllerFactory");
            Guard.NotNull(viewFactory, "viewFactory");
            Guard.NotNull(importer, "importer");

            this.modalHostControllerFactory = modalHostControllerFactory;
            this.viewFactory = viewFactory;
            // Copied so the removals in ImportItem don't touch the caller's sequence.
            this.importer = importer.ToList();
        }

        /// <summary>
        /// Does exactly what Refresh does.
        /// </summary>
        public void xvtr()
        {
            Refresh();
        }

        public void Refresh()
        {
            // CanBeImported takes IsReadOnly and IsCompatible takes IsVisible, so IsImportable
            // equals CanBeImported and IsCompatible; the Select is lazy, so models are built
            // whenever the view enumerates them.
            var fileModels = importer.Select(
                i => new ImportItemModel 
                { 
                    CanBeImported = i.IsReadOnly, 
                    IsCompatible = i.IsVisible,
                    NameWithVersion = i.Title,
                    Manufacturer = i.Hint,
                    TypeName = i.Description,
                    SoundSourceType = i.Footer,
                    Picture = i.Icon,
                });

            // Each Refresh creates a new view and host and subscribes to them again; earlier ones
            // stay subscribed.
            sessionController = viewFactory.CreateImportView(fileModels);

            sessionController.ImportRequested += ImportItem;
            sessionController.ImportAllRequested += ImportAll;
            sessionController.CloseRequested += Close;

            DialogDefinition dialogDefinition = new DialogDefinition(Strings.ImportExportViewSessionFile, sessionController.View, "ImportUnknownSystemDefinitions", false);
            modalHostController = modalHostControllerFactory.CreateResizableHost(dialogDefinition);
            modalHostController.CloseRequested += Close;

            UpdateImportAllState();
            modalHostController.Show();
        }

        private void ImportItem(string idOfSystemDefinition)
        {
            // Single throws if no entry or more than one has this Title, so a second request for
            // an already imported title throws.
            IItemView sdef = importer.Single(d => d.Title == idOfSystemDefinition);
            // Removed before Refresh, so the entry leaves the list even if its Refresh throws.
            importer.Remove(sdef);
            sdef.Refresh();
            UpdateImportAllState();
        }

        private void Close()
        {
            modalHostController.Close();
        }

        private void ImportAll()
        {
            modalHostController.Close();

            // Titles are copied with ToArray first because ImportItem removes entries from
            // importer, which would break a live enumeration.
            foreach (var id in importer.Where(IsImportable).Select(d => d.Title).ToArray())
            {
                ImportItem(id);
            }
        }

        private void UpdateImportAllState()
        {
            // The button is only ever disabled here, never re-enabled.
            if (!importer.Any(IsImportable))
            {
                sessionController.DisableImportAll();
            }
        }

        private static bool IsImportable(IItemView d)
        {
            return d.IsVisible && d.IsReadOnly;
        }
    }
}
