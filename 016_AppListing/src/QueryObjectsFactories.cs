/*
 * Factory classes that create the listing's objects and pass their dependencies through. Most of
 * them hold shared services given at construction, combine them with per-call arguments and return
 * a new instance on each call. ItemQueryFactory also asks its server-state factory for a new state
 * object for each query. With StateTrackerFactory, that means every QueryContext gets its own
 * ServerStateTracker subscribed to the server. None of the constructors here check their arguments
 * for null.
 */
using System;
using System.Collections.Generic;

namespace App.Listing
{
    /// <summary>
    /// Shares one query object factory and one server across all QueryContext instances it creates.
    /// </summary>
    public class ItemQueryFactory : IQueryFactory
    {
        private readonly IQueryObjectFactory queryObjectFactory;

        private readonly ILocalServer localServer;
        private readonly IServerStateFactory serverStateFactory;

        public ItemQueryFactory(IQueryObjectFactory queryObjectFactory, ILocalServer localServer, IServerStateFactory serverStateFactory)
        {
            this.queryObjectFactory = queryObjectFactory;
            this.localServer = localServer;
            this.serverStateFactory = serverStateFactory;
        }

        public IItemQuery CreateQuery(IFlagSet flagSet, IPropertySearch propertySearch, ISearchText searchText, IPagination pagination)
        {
            // With StateTrackerFactory each call produces a separate tracker, so a fault recorded
            // by one QueryContext is not seen through another query's state object.
            return new QueryContext(
                flagSet,
                propertySearch,
                searchText,
                queryObjectFactory,
                pagination,
                localServer,
                serverStateFactory.CreateServerState()
            );
        }
    }

    /// <summary>
    /// Passes the flags, flag set and filter model straight to a new FlagFilterSync.
    /// </summary>
    public class SortedQueryFactory : IFilterControllerFactory
    {
        public IFlagMatchState CreateMatchState(IEnumerable<Flag> flags, IFlagSet flagSet, Shared.ItemFilterModel filterModel)
        {
            return new FlagFilterSync(flags, flagSet, filterModel);
        }
    }

    public class ItemSourceFactory : IPageItemsFactory
    {
        public IPageItems CreatePageItems()
        {
            // Each page-items object starts with an empty sequence.
            return new ItemSource();
        }
    }

    public class StateTrackerFactory : IServerStateFactory
    {
        private readonly ILocalServer server;

        public StateTrackerFactory(ILocalServer server)
        {
            this.server = server;
        }


        /// <summary>
        /// Each tracker subscribes to the server's StateChanged in its constructor and stays
        /// subscribed until it is disposed.
        /// </summary>
        public IServerState CreateServerState()
        {
            return new ServerStateTracker(server);
        }
    }

    public class ObservationFactory : IPageUpdaterFactory
    {
        /// <summary>
        /// The updater is returned as IDisposable, so the caller owns its disposal.
        /// </summary>
        public IDisposable CreatePageUpdater(IPagination pagination, IPageItems pageItems, IItemQuery itemQuery)
        {
            return new PageItemsUpdater(pagination, pageItems, itemQuery);
        }
    }

    public class PipelineFactory : IListingBindingsFactory
    {
        public IDisposable CreateBindings(
            IPageUpdaterFactory pageUpdaterFactory,
            ISelectionSyncFactory selectionSyncFactory,
            IFlagSet flagSet,
            IPropertySearch propertySearch,
            ISearchText searchText,
            IPagination pagination,
            IPageItems pageItems,
            IItemQuery itemQuery,
            IItemIndexer itemIndexer,
            IMutableSelection selection,
            IServerState serverState,
            IFilteredItemCount filteredItemCount
        )
        {
            // All arguments, including both factories, are forwarded unchanged; the factories are
            // passed on rather than used here.
            return new ListingBindings(pageUpdaterFactory, selectionSyncFactory, flagSet, propertySearch, searchText, pagination, pageItems, itemQuery, itemIndexer, selection, serverState, filteredItemCount);
        }
    }

    public class BindingFactory : ISelectionSyncFactory
    {
        public IDisposable CreateSelectionSync(
            IMutableSelection selection,
            IFlagSet flagSet,
            IPropertySearch propertySearch,
            ISearchText searchText,
            IPagination pagination,
            IServerState serverState,
            IFilteredItemCount filteredItemCount,
            IPageItems pageItems,
            IItemQuery itemQuery,
            IItemIndexer itemIndexer
        )
        {
            // Arguments go to a new SelectionSync in the same order they are received.
            return new SelectionSync(selection, flagSet, propertySearch, searchText, pagination, serverState, filteredItemCount, pageItems, itemQuery, itemIndexer);
        }
    }

    public class TotalCountSourceFactory : IFilteredItemCountProvider
    {
        public IFilteredItemCount CreateFilteredItemCount()
        {
            // A new count source starts at 0 and raises its event only when a different count is
            // set.
            return new TotalCountSource();
        }
    }

    public class ChangeTrackerFactory : IPaginationBinder
    {
        private readonly Shared.PaginationViewFactory paginationViewFactory;

        public ChangeTrackerFactory(Shared.PaginationViewFactory paginationViewFactory)
        {
            this.paginationViewFactory = paginationViewFactory;
        }

        public IPaginationViewProvider BindPagination(IPagination pagination)
        {
            // Each call creates a new binding for the given pagination, using the shared view
            // factory.
            return new PaginationBinding(pagination, paginationViewFactory);
        }
    }

    public class PaginationFactory : IPaginationFactory
    {
        public IPagination CreatePagination(IFilteredItemCount filteredItemCount)
        {
            // The new Pagination subscribes to the count's change event, starts with a page size
            // of 4 on page 1, and recomputes its page count whenever the count changes.
            return new Pagination(filteredItemCount);
        }
    }

    public class ResultSetFactory : IFlagsViewModelFactory
    {
        private readonly ILocalServer localServer;

        private readonly IQueryObjectFactory queryObjectFactory;
        private readonly Shared.ResultsFactory resultsFactory;

        public ResultSetFactory(ILocalServer localServer, IQueryObjectFactory queryObjectFactory, Shared.ResultsFactory resultsFactory)
        {
            this.localServer = localServer;
            this.queryObjectFactory = queryObjectFactory;
            this.resultsFactory = resultsFactory;
        }

        public IFlagsViewModel CreateFlagsViewModel(IFlagSet flagSet, IPropertySearch propertySearch, IServerState serverState)
        {
            // resultsFactory.Create() runs on each call, so every view model gets its own results
            // object while sharing the server and the query object factory.
            return new FlagsViewModel(
                resultsFactory.Create(),
                queryObjectFactory,
                localServer,
                flagSet,
                serverState,
                propertySearch
            );
        }
    }

    public class QueryStateFactory : IItemListingFactory
    {
        private readonly IPaginationBinder paginationBinder;
        private readonly Shared.ItemPanelsFactory itemPanelsFactory;

        private readonly IItemPanelControllerFactory itemPanelControllerFactory;
        private readonly Shared.ItemPanelPropertyProvider propertyProvider;

        public QueryStateFactory(
            IPaginationBinder paginationBinder,
            Shared.ItemPanelsFactory itemPanelsFactory,
            IItemPanelControllerFactory itemPanelControllerFactory,
            Shared.ItemPanelPropertyProvider propertyProvider
        )
        {
            this.paginationBinder = paginationBinder;
            this.itemPanelsFactory = itemPanelsFactory;
            this.itemPanelControllerFactory = itemPanelControllerFactory;
            this.propertyProvider = propertyProvider;
        }

        public IItemPanels CreateItemListing(IMutableSelection selection, IServerState serverState, IPagination pagination, IPageItems pageItems, IItemIndexer itemIndexer)
        {
            // BindPagination runs here, so each listing gets a fresh pagination binding for the
            // pagination it is given.
            return new ItemPanelsPresenter(
                selection,
                paginationBinder.BindPagination(pagination),
                itemPanelsFactory,
                itemPanelControllerFactory,
                serverState,
                pageItems,
                propertyProvider,
                pagination,
                itemIndexer
            );
        }
    }

    public class ResultsViewFactory : ISearchTextBinderFactory
    {
        private readonly Shared.ResultsFactory2 resultsFactory;

        public ResultsViewFactory(Shared.ResultsFactory2 resultsFactory)
        {
            this.resultsFactory = resultsFactory;
        }

        public ISearchTextViewProvider CreateSearchTextBinding(ISearchText searchText)
        {
            // A new results object is created for each search-text binding.
            return new SearchTextBinding(searchText, resultsFactory.Create());
        }
    }

    public class PropertySearchFactory : ISearchTextFactory
    {
        public ISearchText CreateSearchText(IEnumerable<string> properties)
        {
            // The property list passed here stays fixed for the life of the returned search
            // object.
            return new PropertySearch(properties);
        }
    }

    public class PropertyFilterFactory : IPropertySearchFactory
    {
        public IPropertySearch CreatePropertySearch(string propertyName)
        {
            // An empty property name makes the PropertySearchTermFilter constructor throw
            // ArgumentException, and null is rejected by its guard.
            return new PropertySearchTermFilter(propertyName);
        }
    }

    public class FlagFilterFactory : IFlagSetFactory
    {
        public IFlagSet CreateFlagSet(IEnumerable<Flag> flags)
        {
            // The flags are copied into the filter's own list, so later changes to the passed
            // sequence do not affect it.
            return new FlagFilter(flags);
        }
    }

    public class SelectionFactory : ISelectionProvider
    {
        /// <summary>
        /// The main selection holds one item at a time, while the preview selection can hold many
        /// items, one per Id.
        /// </summary>
        public IMutableSelection GetSelection()
        {
            return new SingleItemSelection();
        }

        public IMutableSelection GetPreviewSelection()
        {
            return new SelectionSet();
        }
    }
}
