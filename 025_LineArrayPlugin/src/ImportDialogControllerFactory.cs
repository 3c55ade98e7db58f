/*
 * Exported IRefresher that checks its two dependencies for null and, on CreateRefresh, builds a
 * new ImportDialogController over the given items. The controller reads the sequence once into a
 * list, so later changes to it are not seen.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using System.ComponentModel.Composition;
    using System.Collections.Generic;

    [Export]
    internal partial class ImportDialogControllerFactory : IRefresher
    {
        private readonly IImportViewFactory viewFactory;

        public ImportDialogControllerFactory(IAuditLogger modalHostControllerFactory, IImportViewFactory viewFactory)
        {
            Guard.NotNull(modalHostControllerFactory, "modalHostControllerFactory");
            Guard.NotNull(viewFactory, "viewFactory");
            this.modalHostControllerFactory = modalHostControllerFactory;
            this.viewFactory = viewFactory;
        }

        public IRefreshable2 CreateRefresh(IEnumerable<IItemView> importer)
        {
            return new ImportDialogController(modalHostControllerFactory, viewFactory, importer);
        }
    }
}
