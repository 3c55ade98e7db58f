/*
 * Creates the two long-lived listeners of the listing, the page item updater and the selection
 * sync, from their factories. Each receives the shared filter, pagination, query and state objects
 * it needs. The bindings own both results and dispose them together, so disposing the bindings
 * releases whatever those objects release in their own Dispose.
 */
namespace App.Listing
{

    using System;

    

    public class ListingBindings : IDisposable
    {

        /// <summary>
        /// Owned here and released only by Dispose.
        /// </summary>
        private readonly IDisposable pageUpdater;
        private readonly IDisposable selectionSync;

        public ListingBindings(IPageUpdaterFactory managePaginationChangesFactory, ISelectionSyncFactory manageServerStateAndFilterChangesFactory, IFlagSet flagsMatchSpecificValuesFilter, IPropertySearch propertyMatchesAnySearchTermFilter, ISearchText anyPropertyMatchesSearchTermFilter, IPagination pagination, IPageItems itemsOnCurrentPage,
            IItemQuery queryForFilteredItems, IItemIndexer queryPageOfItem, IMutableSelection itemSelection, IServerState localServerState, IFilteredItemCount numberOfFilteredItems)
        {
            Guard.RequireNotNull(managePaginationChangesFactory, "managePaginationChangesFactory");
            Guard.RequireNotNull(manageServerStateAndFilterChangesFactory, "manageServerStateAndFilterChangesFactory");
            Guard.RequireNotNull(flagsMatchSpecificValuesFilter, "flagsMatchSpecificValuesFilter");
            Guard.RequireNotNull(propertyMatchesAnySearchTermFilter, "propertyMatchesAnySearchTermFilter");
            Guard.RequireNotNull(anyPropertyMatchesSearchTermFilter, "anyPropertyMatchesSearchTermFilter");
            Guard.RequireNotNull(pagination, "pagination");
            Guard.RequireNotNull(itemsOnCurrentPage, "itemsOnCurrentPage");
            Guard.RequireNotNull(queryForFilteredItems, "queryForFilteredItems");
            Guard.RequireNotNull(itemSelection, "itemSelection");
            Guard.RequireNotNull(localServerState, "localServerState");
            Guard.RequireNotNull(numberOfFilteredItems, "numberOfFilteredItems");
            Guard.RequireNotNull(queryPageOfItem, "queryPageOfItem");

            // The page updater and the selection sync receive the same pagination, page items and
            // query instances, so both act on one shared state.
            pageUpdater = managePaginationChangesFactory.CreatePageUpdater(pagination, itemsOnCurrentPage, queryForFilteredItems);
            selectionSync = manageServerStateAndFilterChangesFactory.CreateSelectionSync(itemSelection, flagsMatchSpecificValuesFilter, propertyMatchesAnySearchTermFilter, anyPropertyMatchesSearchTermFilter, pagination, localServerState, numberOfFilteredItems, itemsOnCurrentPage, queryForFilteredItems, queryPageOfItem);
        }

        public void Dispose()
        {
            // If the first Dispose throws, the second is not reached.
            pageUpdater.Dispose();
            selectionSync.Dispose();
        }
    }
}
