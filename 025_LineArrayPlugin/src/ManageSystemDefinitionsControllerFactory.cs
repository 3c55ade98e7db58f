/*
 * Exported ISessionProvider that stores the eleven dependencies the dialog controller needs. On
 * each OpenSession it passes them unchanged to a new ManageSystemDefinitionsController, so each
 * session gets its own view, query, sub-controllers and host while sharing these factories and
 * services. The factory does no null checks of its own; the controller's constructor checks every
 * argument, so a null dependency surfaces when a session is opened, not when the factory is
 * composed.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal partial class ManageSystemDefinitionsControllerFactory : ISessionProvider
    {
        private readonly IDataSetBuilder queryModelFactory;

        private readonly IDispatcher systemDefinitionExport;

        private readonly IPublisher removeFromLocalDatabase;

        private readonly Support.IServiceTen queryResultControllerFactory;

        private readonly Support.IServiceSeven searchTermBoxControllerFactory;

        private readonly Support.IServiceEight manufacturerFilterControllerFactory;

        /// <summary>
        /// Becomes the controller's view factory, which it calls once per session to create that
        /// session's view.
        /// </summary>
        private readonly Geometry.IManageSystemDefinitionsViewFactory manageSystemDefinitionsViewFactory;

        /// <summary>
        /// Shown by the controller only when export throws ProjectLoadException.
        /// </summary>
        private readonly IResettable databaseErrorMessageBoxController;

        private readonly IRowFactory scrollItemSelectionControllerFactory;

        /// <summary>
        /// The controller calls it twice per session, once for the query-result controller and once
        /// for the row controller.
        /// </summary>
        private readonly Support.IServiceEighteen queryPageOfItemFactory;

        public ManageSystemDefinitionsControllerFactory(
            IDataSetBuilder               queryModelFactory, 
            IDispatcher                   systemDefinitionExport, 
            IPublisher                    removeFromLocalDatabase,
            IAuditLogger                  modalHostControllerFactory,
            Support.IServiceTen           queryResultControllerFactory,
            Support.IServiceSeven         searchTermBoxControllerFactory,
            Support.IServiceEight         manufacturerFilterControllerFactory,
            Geometry.IManageSystemDefinitionsViewFactory manageSystemDefinitionsViewFactory,
            IResettable                   databaseErrorMessageBoxController,
            IRowFactory                   scrollItemSelectionControllerFactory,
            Support.IServiceEighteen      queryPageOfItemFactory)
        {
            this.queryModelFactory = queryModelFactory;
            this.systemDefinitionExport = systemDefinitionExport;
            this.removeFromLocalDatabase = removeFromLocalDatabase;
            this.queryResultControllerFactory = queryResultControllerFactory;
            this.searchTermBoxControllerFactory = searchTermBoxControllerFactory;
            this.manufacturerFilterControllerFactory = manufacturerFilterControllerFactory;
            this.manageSystemDefinitionsViewFactory = manageSystemDefinitionsViewFactory;
            this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
            this.scrollItemSelectionControllerFactory = scrollItemSelectionControllerFactory;
            this.queryPageOfItemFactory = queryPageOfItemFactory;
            this.modalHostControllerFactory = modalHostControllerFactory;
        }

        /// <summary>
        /// The argument order must match the controller constructor's parameter list; every
        /// parameter has a distinct type, so a misordering fails to compile.
        /// </summary>
        public ISession OpenSession()
        {
            return new ManageSystemDefinitionsController(
                this.queryModelFactory,
                this.systemDefinitionExport,
                this.removeFromLocalDatabase,
                this.modalHostControllerFactory,
                this.queryResultControllerFactory,
                this.searchTermBoxControllerFactory,
                this.manufacturerFilterControllerFactory,
                this.manageSystemDefinitionsViewFactory,
                this.databaseErrorMessageBoxController,
                this.scrollItemSelectionControllerFactory,
                this.queryPageOfItemFactory);
        }
    }
}
