/*
 * Reacts to any change of the flag set, property search, search text or server state by bringing
 * the selection, item count, current page and page items up to date. Selected items that no longer
 * pass the filters are dropped first, then the filtered count is refreshed. Next, the current page
 * moves to the earliest page holding a selected item, or to page 1, and the page's items are
 * reloaded. The constructor only loads the count and page items; Dispose detaches the four
 * handlers.
 */
using System.Linq;

namespace App.Listing
{
    using System;
    
    
    public class SelectionSync : IDisposable
    {       
        private readonly IMutableSelection selection;
        private readonly IFlagSet flagFilter;
        private readonly IPropertySearch propertySearch;
        private readonly ISearchText searchText;
        private readonly IPagination pagination;
        private readonly IPageItems pageItems;
        private readonly IItemQuery query;
        private readonly IFilteredItemCount filteredItemCount;
        private readonly IServerState serverState;
        private readonly IItemIndexer itemIndexer;
        
        public SelectionSync(IMutableSelection selection, IFlagSet flagsMatchSpecificValuesFilter, IPropertySearch propertyMatchesAnySearchTermFilter, ISearchText anyPropertyMatchesSearchTermFilter, IPagination pagination, IServerState localServerState, IFilteredItemCount numberOfFilteredItems, IPageItems itemsOnCurrentPage,
            IItemQuery queryForFilteredItems, IItemIndexer queryPageOfItem)
        {
            Guard.RequireNotNull(selection, "selection");
            Guard.RequireNotNull(flagsMatchSpecificValuesFilter, "flagsMatchSpecificValuesFilter");
            Guard.RequireNotNull(propertyMatchesAnySearchTermFilter, "propertyMatchesAnySearchTermFilter");
            Guard.RequireNotNull(anyPropertyMatchesSearchTermFilter, "anyPropertyMatchesSearchTermFilter");
            Guard.RequireNotNull(pagination, "pagination");
            Guard.RequireNotNull(localServerState, "localServerState");
            Guard.RequireNotNull(numberOfFilteredItems, "numberOfFilteredItems");
            Guard.RequireNotNull(itemsOnCurrentPage, "itemsOnCurrentPage");
            Guard.RequireNotNull(queryForFilteredItems, "queryForFilteredItems");
            Guard.RequireNotNull(queryPageOfItem, "queryPageOfItem");

            this.selection = selection;
            flagFilter = flagsMatchSpecificValuesFilter;
            propertySearch = propertyMatchesAnySearchTermFilter;
            searchText = anyPropertyMatchesSearchTermFilter;
            this.pagination = pagination;
            filteredItemCount = numberOfFilteredItems;
            pageItems = itemsOnCurrentPage;
            serverState = localServerState;
            query = queryForFilteredItems;
            itemIndexer = queryPageOfItem;

            flagFilter.FlagsChanged += OnFilterChanged;
            propertySearch.SearchChanged += OnFilterChanged;
            searchText.SearchTextChanged += OnFilterChanged;
            serverState.StateChanged += OnFilterChanged;

            UpdateFilteredItemCount();
            UpdatePageItems();
        }

        public void Dispose()
        {
            flagFilter.FlagsChanged -= OnFilterChanged;
            propertySearch.SearchChanged -= OnFilterChanged;
            searchText.SearchTextChanged -= OnFilterChanged;
            serverState.StateChanged -= OnFilterChanged;
        }

        /// <summary>
        /// Order matters: pruning the selection first means the page is chosen only from items that
        /// still match, and page items are loaded after the page is set so they belong to the new
        /// page.
        /// </summary>
        private void OnFilterChanged()
        {
            RemoveFilteredOutSelection();
            UpdateFilteredItemCount();
            UpdateCurrentPage();
            UpdatePageItems();
        }

        private void UpdateCurrentPage()
        {
            if (selection.SelectedItems.Any())
            {
                // The smallest page wins: selected items on pages 4 and 2 set page 2.
                var firstPage = selection.SelectedItems.Select(GetPageOfItem).Min();
                pagination.CurrentPage = firstPage;
                return;
            }

            // With nothing selected, any filter change returns to the first page.
            pagination.CurrentPage = 1;
        }

        private void RemoveFilteredOutSelection()
        {
            // Items are matched by Id, not by reference: with selected Ids 4 and 9 and filtered
            // Ids 1, 4 and 7, only the item with Id 9 is removed.
            var filteredIds = query.GetAllFilteredItems().Select(item => item.Id).ToList();
            // Copied to a list so that removing items does not change the sequence being
            // enumerated.
            foreach (var item in selection.SelectedItems.ToList())
            {
                if (!filteredIds.Contains(item.Id))
                {
                    selection.RemoveFromSelection(item);
                }
            }
        }

        private void UpdatePageItems()
        {
            var items = query.GetPageItems();
            pageItems.PageItems = items;
        }

        private void UpdateFilteredItemCount()
        {
            var count = query.CountFilteredItems();
            filteredItemCount.FilteredItemCount = count;
        }

        private int GetPageOfItem(ListItem item)
        {
            return itemIndexer.IndexOf(item);
        }
    }
}
