/*
 * Builds and runs a system-definitions dialog around one IDataSet query. The constructor creates
 * the view, the query, and the search-term, manufacturer-filter, query-result and row controllers,
 * each wired to parts of that query, then places their views and hosts everything in a resizable
 * dialog. Commit shows the dialog. The row selection decides whether export and removal are
 * enabled, and both actions pass the selected rows on. Dispose releases the query.
 */
namespace LineArrayPlugin
{
    using BRASATRA.Focus;

    using System;
    using System.Linq;

    internal partial class ManageSystemDefinitionsController : ISession, IDisposable
    {
        private readonly IDispatcher systemDefinitionExport;

        private readonly IPublisher removeFromLocalDatabase;

        private readonly IResettable databaseErrorMessageBoxController;

        private readonly Support.IServiceEighteen queryPageOfItemFactory;

        private readonly BRASATRA.Focus.GUI.Interfaces.IManageSystemDefinitionsView manageSystemDefinitionsView;

        /// <summary>
        /// One query whose parts (Header, Ranges, Columns, Cells, Flags, Rows, Notes, Groups) are
        /// handed to all sub-controllers, so they all work on the same state.
        /// </summary>
        private readonly IDataSet definitionQuery;

        public ManageSystemDefinitionsController(
            IDataSetBuilder               queryModelFactory, 
            IDispatcher                   systemDefinitionExport, 
            IPublisher                    removeFromLocalDatabase,
            IAuditLogger                  modalHostControllerFactory,
            Support.IServiceTen           queryResultControllerFactory,
            Support.IServiceSeven         searchTermBoxControllerFactory,
            Support.IServiceEight         manufacturerFilterControllerFactory,
            Geometry.IManageSystemDefinitionsViewFactory viewFactory,
            IResettable                   databaseErrorMessageBoxController,
            IRowFactory                   scrollItemSelectionControllerFactory,
            Support.IServiceEighteen      queryPageOfItemFactory)
        {
            // Every dependency is checked before any is used or stored.
            Guard.NotNull(queryModelFactory, "queryModelFactory");
            Guard.NotNull(systemDefinitionExport, "systemDefinitionExport");
            Guard.NotNull(removeFromLocalDatabase, "removeFromLocalDatabase");
            Guard.NotNull(modalHostControllerFactory, "modalHostControllerFactory");
            Guard.NotNull(queryResultControllerFactory, "queryResultControllerFactory");
            Guard.NotNull(searchTermBoxControllerFactory, "searchTermBoxControllerFactory");
            Guard.NotNull(manufacturerFilterControllerFactory, "manufacturerFilterControllerFactory");
            Guard.NotNull(viewFactory, "viewFactory");
            Guard.NotNull(databaseErrorMessageBoxController, "databaseErrorMessageBoxController");
            Guard.NotNull(scrollItemSelectionControllerFactory, "scrollItemSelectionControllerFactory");
            Guard.NotNull(queryPageOfItemFactory, "queryPageOfItemFactory");

            this.systemDefinitionExport = systemDefinitionExport;
            this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
            this.queryPageOfItemFactory = queryPageOfItemFactory;
            this.removeFromLocalDatabase = removeFromLocalDatabase;

            manageSystemDefinitionsView = viewFactory.CreateView();

            // Built before any sub-controller, since each one is given parts of it.
            this.definitionQuery = queryModelFactory.Build(true, null, null);
            var searchTermController = searchTermBoxControllerFactory.CreateSearchTermBox(this.definitionQuery.Ranges);
            var manufacturerFilterController = manufacturerFilterControllerFactory.CreateManufacturerFilter( 
                this.definitionQuery.Columns, 
                this.definitionQuery.Cells, 
                this.definitionQuery.Flags);
            // CreateQueryPageOfItem runs here and again for the row controller, so each receives
            // its own PageQuery over the same query parts.
            var queryResultController = queryResultControllerFactory.CreateQueryResult(
                this.definitionQuery.Rows,
                this.definitionQuery.Flags,
                this.definitionQuery.Notes,
                this.definitionQuery.Groups,
                CreateQueryPageOfItem()
                );

            // Subscribed before the views are placed; the initial enabled state is set by the
            // explicit call at the end.
            this.definitionQuery.Rows.SelectionChanged += Selection_changed;
            
            this.manageSystemDefinitionsView.ShowSearchTermFilterView(searchTermController.View);
            this.manageSystemDefinitionsView.ShowManufacturerFilterView(manufacturerFilterController.View);
            this.manageSystemDefinitionsView.ShowQueryResultsView(queryResultController.View);
            
            // The returned row controller is not stored; it is given the query-result controller's
            // scroll target.
            scrollItemSelectionControllerFactory.CreateRow( 
                this.definitionQuery.Groups, 
                this.definitionQuery.Notes,
                this.definitionQuery.Rows, 
                CreateQueryPageOfItem(), 
                queryResultController.CreateScrollTarget() 
                );

            // The host's CloseRequested and the view's CloseViewRequested both lead to closing the
            // host.
            this.modalHostController = modalHostControllerFactory.CreateResizableHost(new DialogDefinition(Strings.SystemDefinitionsViewTitle, this.manageSystemDefinitionsView.View, "ManageSystemDefinitions", false));
            this.modalHostController.CloseRequested += ModalHost_ViewRequested_close;
            this.manageSystemDefinitionsView.ExportSelectedItemRequested += ExportSystemDefinitionRequested;
            this.manageSystemDefinitionsView.RemoveSelectedItemsRequested += RemoveSystemDefinitionsRequested;
            this.manageSystemDefinitionsView.CloseViewRequested += ModalHost_ViewRequested_close;
   
            // Sets the export and removal buttons from the current selection, which the event
            // alone would not do.
            Selection_changed();
        }

        public void Commit()
        {
            modalHostController.Show();
        }

        /// <summary>
        /// Only the query is disposed; the host and view are left as they are.
        /// </summary>
        public void Dispose()
        {
            definitionQuery.Dispose();
        }

        private Support.PageQuery CreateQueryPageOfItem()
        {
            return queryPageOfItemFactory.CreatePageQuery(
                        definitionQuery.Header,
                        definitionQuery.Columns,
                        definitionQuery.Cells,
                        definitionQuery.Ranges,
                        definitionQuery.Notes);
        }

        private void Selection_changed()
        {
            // Any selected row enables both export and removal; an empty selection disables both.
            if (definitionQuery.Rows.SelectedItems.Any())
            {
                manageSystemDefinitionsView.EnableExportOfSelectedItems();
                manageSystemDefinitionsView.EnableRemovalOfSelectedItems();
            }
            else
            {
                manageSystemDefinitionsView.DisableExportOfSelectedItems();
                manageSystemDefinitionsView.DisableRemovalOfSelectedItems();
            }
        }

        private void RemoveSystemDefinitionsRequested()
        {
            // Removal goes through the publisher with the current selection; this controller does
            // not re-run the query afterwards.
            removeFromLocalDatabase.Publish(this.definitionQuery.Rows.SelectedItems);
        }

        private void ExportSystemDefinitionRequested()
        {
            // Only ProjectLoadException is caught and reported through the message box; any other
            // exception propagates to whoever raised the view's event.
            try
            {
                systemDefinitionExport.Dispatch(this.definitionQuery.Rows.SelectedItems);
            }
            catch (ProjectLoadException)
            {
                databaseErrorMessageBoxController.ShowMessage();
            }
        }

        private void ModalHost_ViewRequested_close()
        {
            modalHostController.Close();
        }
    }
}
