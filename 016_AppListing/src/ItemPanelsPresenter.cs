/*
 * Presents the current page's items as panels, one controller per item, and rebuilds them whenever
 * the page items change. It wires a pagination view and item properties into the panel view,
 * forwards a panel's activation as ItemClicked, and switches the view to a faulted state when the
 * server state becomes faulted. When the user picks a page size, it moves to the page of the
 * single selected item, or otherwise to the page that still contains the first item previously
 * shown. The constructor builds the panels first and then aligns the page with the selection.
 */
namespace App.Listing
{

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Shared;
    

    public class ItemPanelsPresenter : IItemPanels
    {

        private readonly ItemPanelsControl                        view;
        private readonly IMutableSelection                        selection;
        private readonly IItemPanelControllerFactory                        panelControllerFactory;
        private readonly IServerState                        serverState;
        private readonly IPageItems                        pageItems;
        private readonly IPagination                        pagination;
        private readonly IItemIndexer                        itemIndexer;
        /// <summary>
        /// Controllers for the panels currently shown; owned here and disposed on each rebuild.
        /// </summary>
        private readonly List<IItemPanelController>                  panelControllers = new List<IItemPanelController>();

        public ItemPanelsPresenter(IMutableSelection selection, IPaginationViewProvider paginationController, ItemPanelsFactory viewFactory, IItemPanelControllerFactory itemPanelControllerFactory, IServerState localServerState, IPageItems itemsOnCurrentPage,
            ItemPanelPropertyProvider itemPanelPropertyProvider, IPagination pagination, IItemIndexer queryPageOfItem)
        {
            Guard.RequireNotNull(selection, "selection");
            Guard.RequireNotNull(paginationController, "paginationController");
            Guard.RequireNotNull(viewFactory, "viewFactory");
            Guard.RequireNotNull(itemPanelControllerFactory, "itemPanelControllerFactory");
            Guard.RequireNotNull(localServerState, "localServerState");
            Guard.RequireNotNull(itemsOnCurrentPage, "itemsOnCurrentPage");
            Guard.RequireNotNull(itemPanelPropertyProvider, "itemPanelPropertyProvider");
            Guard.RequireNotNull(pagination, "pagination");
            Guard.RequireNotNull(queryPageOfItem, "queryPageOfItem");

            this.selection = selection;
            serverState = localServerState;
            pageItems = itemsOnCurrentPage;
            this.pagination = pagination;
            itemIndexer = queryPageOfItem;
            panelControllerFactory = itemPanelControllerFactory;
            view = viewFactory.CreateView();
            
            view.SetPaginationView(paginationController.PaginationView);
            view.SetItemProperties(itemPanelPropertyProvider.Properties);
            view.PageSizeSelected += OnPageSizeSelected;
            pageItems.PageItemsChanged += RebuildPanels;
            serverState.StateChanged += OnServerStateChanged;
            
            RebuildPanels();
            SyncPageWithSelection();
        }

        public event Action<ListItem> ItemClicked;

        public object PanelsView
        {
            get { return view.Element; }
        }

        public PanelsControl GetView()
        {
            return view;
        }

        /// <summary>
        /// Only exactly one selected item moves the page; with none or several, the current page is
        /// left as it is.
        /// </summary>
        private void SyncPageWithSelection()
        {
            if (selection.SelectedItems.Count() == 1)
            {
                ShowSelectedItemPage();
            }
        }

        private void OnPageSizeSelected(int pageSize)
        {
            // Both values are read before RequestedPage is overwritten, because
            // KeepFirstItemVisible needs the old size to locate the first item.
            var oldPage = pagination.CurrentPage;
            var oldPageSize = pagination.RequestedPage;
            pagination.RequestedPage = pageSize;
            
            if (selection.SelectedItems.Count() == 1)
            {
                ShowSelectedItemPage();
                return;
            }
            
            KeepFirstItemVisible(pageSize, oldPageSize, oldPage);
        }

        /// <summary>
        /// Finds the zero-based index of the first item on the old page, then the page holding it
        /// under the new size, using integer division. Old size 10 on page 3 gives index 20, so new
        /// size 25 gives page 20/25+1 = 1, and new size 5 gives page 5. A new size of 0 throws
        /// DivideByZeroException.
        /// </summary>
        private void KeepFirstItemVisible(int newPageSize, int oldPageSize, int oldPage)
        {
            var firstItemIndex = oldPageSize * (oldPage - 1);
            pagination.CurrentPage = firstItemIndex/newPageSize + 1;
        }

        private void ShowSelectedItemPage()
        {
            var page = itemIndexer.IndexOf(selection.SelectedItems.First());
            pagination.CurrentPage = page;
        }

        /// <summary>
        /// Only entering the faulted state is handled; panels come back only on a later rebuild.
        /// </summary>
        private void OnServerStateChanged()
        {
            if (serverState.IsFaulted)
            {
                view.ShowFaultedState();
            }
        }

        private void RebuildPanels()
        {
            // Unsubscribing and disposing before the list is cleared stops old panels from raising
            // ItemClicked through this presenter after they leave the page.
            foreach (IItemPanelController controller in panelControllers)
            {
                controller.ItemActivated -= OnItemActivated;
                controller.Dispose();
            }
            panelControllers.Clear();

            // In the faulted state the list stays empty and SetPanels is not called.
            if (serverState.IsFaulted)
            {
                view.ShowFaultedState();
                return;
            }

            foreach (var controller in pageItems.PageItems.Select(CreatePanelController))
            {
                controller.ItemActivated += OnItemActivated;
                panelControllers.Add(controller);
            }

            // Cast requires each controller's Content to be an ItemPanel; otherwise enumeration
            // throws InvalidCastException.
            view.SetPanels(panelControllers.Select(controller => controller.Content).Cast<ItemPanel>());
        }

        private void OnItemActivated(ListItem item)
        {
            EventRaiser.Raise(ItemClicked, item);
        }

        private IItemPanelController CreatePanelController(ListItem item)
        {
            return panelControllerFactory.CreateItemPanelController(item, selection);
        }
    }
}
