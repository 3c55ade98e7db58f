/*
 * Fills a toolbar once, during construction, with the items of the state that the controller
 * returns for the lockable selection, and hands out the toolbar's byhm result as its object.
 */
namespace LineArrayPlugin
{
    class ToolbarItemsHost : IObjectProvider
    {
        private Geometry.ngfr toolbar;

        public ToolbarItemsHost(Geometry.ngfr toolbarView, IStateQuery toolbarItemsController, ILockable lockableSelection)
        {
            Guard.NotNull(toolbarView, "toolbar");
            Guard.NotNull(toolbarItemsController, "toolbarItemsController");
            Guard.NotNull(lockableSelection, "lockableSelection");
            toolbar = toolbarView;
            toolbar.byhk(toolbarItemsController.QueryState(lockableSelection).GetItems());
        }

        public object GetObject()
        {
            return toolbar.byhm();
        }
    }
}
