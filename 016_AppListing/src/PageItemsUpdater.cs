/*
 * Reloads the current page's items from the query whenever pagination reports a page or filter
 * change, and detaches both handlers on Dispose. It loads nothing at construction and ignores
 * items-per-page changes, so those reach the page items only through a later page or filter event.
 */
namespace App.Listing
{
    using System;

    

    public class PageItemsUpdater : IDisposable
    {

        private readonly IPagination pagination;
        private readonly IPageItems pageItems;
        private readonly IItemQuery query;

        public PageItemsUpdater(IPagination pagination, IPageItems itemsOnCurrentPage, IItemQuery queryForFilteredItems)
        {
            Guard.RequireNotNull(pagination, "pagination");
            Guard.RequireNotNull(itemsOnCurrentPage, "itemsOnCurrentPage");
            Guard.RequireNotNull(queryForFilteredItems, "queryForFilteredItems");

            this.pagination = pagination;
            pageItems = itemsOnCurrentPage;
            query = queryForFilteredItems;

            this.pagination.FilterChanged += RefreshPageItems;
            this.pagination.PageChanged += RefreshPageItems;
        }

        public void Dispose()
        {
            pagination.FilterChanged -= RefreshPageItems;
            pagination.PageChanged -= RefreshPageItems;
        }

        /// <summary>
        /// The query result is stored as returned and is enumerated by whoever reads the page
        /// items.
        /// </summary>
        private void RefreshPageItems()
        {
            var items = query.GetPageItems();
            pageItems.PageItems = items;
        }
    }
}
