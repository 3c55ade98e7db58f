/*
 * Bundles the parts of one data set: the database service, the selection, three filters,
 * pagination, the server state and the items-on-page state, exposed under the IDataSet property
 * names. It also holds a disposable that keeps these parts in step. Every argument goes through
 * Guard.NotNull before any is stored.
 */
using System;
using Support;

namespace LineArrayPlugin
{
    internal class LocalServerSession : IDataSet, IDisposable
    {
        private readonly IDisposable stateChangesManager;

        public LocalServerSession(DatabaseService localServer, Selection selection, FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination, LocalServerState localServerState, ItemsOnPageState itemsOnCurrentPage, IDisposable manageServerStateAndFilterAndPaginationChanges)
        {
            Guard.NotNull(localServer, "localServer");
            Guard.NotNull(selection, "selection");
            Guard.NotNull(flagFilter, "flagFilter");
            Guard.NotNull(manufacturerFilter, "manufacturerFilter");
            Guard.NotNull(searchTermBoxFilter, "searchTermBoxFilter");
            Guard.NotNull(pagination, "pagination");
            Guard.NotNull(localServerState, "localServerState");
            Guard.NotNull(itemsOnCurrentPage, "itemsOnCurrentPage");
            Guard.NotNull(manageServerStateAndFilterAndPaginationChanges, "manageServerStateAndFilterAndPaginationChanges");
            Header = localServer;
            Rows = selection;
            Columns = flagFilter;
            Cells = manufacturerFilter;
            Ranges = searchTermBoxFilter;
            Notes = pagination;
            Flags = localServerState;
            Groups = itemsOnCurrentPage;
            stateChangesManager = manageServerStateAndFilterAndPaginationChanges;
        }

        public DatabaseService Header { get; private set; }

        public LocalServerState Flags { get; private set; }

        public ItemsOnPageState Groups { get; private set; }

        public Selection Rows { get; private set; }

        public FlagFilter Columns { get; private set; }

        public ManufacturerFilter Cells { get; private set; }

        public SearchTermBoxFilter Ranges { get; private set; }

        public Pagination Notes { get; private set; }

        /// <summary>
        /// Only the server state and the changes manager are disposed here; the other parts handed
        /// out through the properties are not released by the session. The cast throws if the state
        /// does not implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)Flags).Dispose();
            stateChangesManager.Dispose();
        }
    }
}
