/*
 * Builds and runs listing queries against a local server from the current filter state: flag
 * values, a free-text search over a set of properties, and a list of accepted values for one
 * property. CountFilteredItems and GetPageItems get a query object from the factory and pass it
 * through ApplyFilters. GetAllFilteredItems hands the filter values straight to the factory
 * instead. All three run through TryExecute, which shares the server-state object with any other
 * holder of it. One failed execution marks that state faulted, and from then on every query here
 * returns an empty result without reaching the server, until IsFaulted is set back to false
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Listing
{
    /// <summary>
    /// Holds no filter state of its own; each call reads the current values from the injected
    /// filter objects, so results follow filter changes without any refresh step.
    /// </summary>
    public class QueryContext : IItemQuery
    {
        private readonly IFlagSet flagsMatchSpecificValuesFilter;
        private readonly IPropertySearch propertyMatchesAnySearchTermFilter;
        private readonly ISearchText anyPropertyMatchesSearchTermFilter;
        private readonly IQueryObjectFactory standardQueryObjectFactory;
        private readonly IPagination pagination;
        private readonly ILocalServer localServer;
        private readonly IServerState localServerState;

        public QueryContext(
            IFlagSet flagsMatchSpecificValuesFilter,
            IPropertySearch propertyMatchesAnySearchTermFilter,
            ISearchText anyPropertyMatchesSearchTermFilter,
            IQueryObjectFactory standardQueryObjectFactory,
            IPagination pagination,
            ILocalServer localServer,
            IServerState localServerState
        )
        {
            Guard.RequireNotNull(flagsMatchSpecificValuesFilter, "flagsMatchSpecificValuesFilter");
            Guard.RequireNotNull(propertyMatchesAnySearchTermFilter, "propertyMatchesAnySearchTermFilter");
            Guard.RequireNotNull(anyPropertyMatchesSearchTermFilter, "anyPropertyMatchesSearchTermFilter");
            Guard.RequireNotNull(standardQueryObjectFactory, "standardQueryObjectFactory");
            Guard.RequireNotNull(pagination, "pagination");
            Guard.RequireNotNull(localServerState, "localServerState");
            Guard.RequireNotNull(localServer, "localServer");
            this.flagsMatchSpecificValuesFilter = flagsMatchSpecificValuesFilter;
            this.propertyMatchesAnySearchTermFilter = propertyMatchesAnySearchTermFilter;
            this.anyPropertyMatchesSearchTermFilter = anyPropertyMatchesSearchTermFilter;
            this.standardQueryObjectFactory = standardQueryObjectFactory;
            this.pagination = pagination;
            this.localServer = localServer;
            this.localServerState = localServerState;
        }

        public int CountFilteredItems()
        {
            IIntQuery query = standardQueryObjectFactory.CreateCountQuery();
            // The search text is read at call time and passed in separately, so ApplyFilters
            // applies whatever text is set at this moment.
            ApplyFilters(query, anyPropertyMatchesSearchTermFilter.SearchText);

            if (TryExecute(query, out int count))
            {
                return count;
            }

            // A faulted or failing server yields 0, the same value as a filter that matches
            // nothing.
            return 0;
        }

        public IEnumerable<ListItem> GetPageItems()
        {
            IPagedQuery query = standardQueryObjectFactory.CreatePagedQuery();
            ApplyFilters(query, anyPropertyMatchesSearchTermFilter.SearchText);

            // Pagination keeps the page size in RequestedPage and starts CurrentPage at 1, so both
            // values come from the shared pagination object and follow its changes between calls.
            query.PageSize = pagination.RequestedPage;
            query.PageNumber = pagination.CurrentPage;

            if (TryExecute(query, out IEnumerable<ListItem> items))
            {
                return items;
            }

            // A fresh empty list is returned on failure, so callers never receive null.
            return new List<ListItem>();
        }

        /// <summary>
        /// Unlike the paged and count queries, duplicate flag names collapse here: flags (Color,
        /// Red) and (Color, Blue) become the single entry Color = Blue, whereas ApplyFlags would
        /// add both values.
        /// </summary>
        public IEnumerable<ListItem> GetAllFilteredItems()
        {
            // Flags are passed as a dictionary here, so for duplicate flag names the last value wins.
            IDictionaryQuery query = standardQueryObjectFactory.CreateAllItemsQuery(
                flagsMatchSpecificValuesFilter.Flags.GroupBy(flag => flag.Name).ToDictionary(group => group.Key, group => group.Last().Value),
                anyPropertyMatchesSearchTermFilter.SearchText,
                propertyMatchesAnySearchTermFilter.MatchingValues
            );

            if (TryExecute(query, out IEnumerable<ListItem> items))
            {
                return items;
            }

            return new List<ListItem>();
        }

        /// <summary>
        /// Returns false with default(TResult) both when the state is already faulted and when
        /// Execute throws; any exception type is caught, recorded only as the faulted flag and not
        /// rethrown.
        /// </summary>
        private bool TryExecute<TResult>(IQuery<TResult> query, out TResult result)
        {
            if (localServerState.IsFaulted)
            {
                result = default(TResult);
                return false;
            }

            try
            {
                result = localServer.Execute(query);
            }
            catch (Exception)
            {
                // Setting the flag lets every holder of this state object see the failure; with
                // ServerStateTracker it also raises StateChanged, and only on the first failure.
                localServerState.IsFaulted = true;
                result = default(TResult);
                return false;
            }


            return true;
        }

        private void ApplyFlags<TResult>(IFlagValueSink<TResult> query)
        {
            foreach (var flag in flagsMatchSpecificValuesFilter.Flags)
            {
                // Each flag becomes a filter on the path Flags.<name>, so a flag named Color is
                // sent as Flags.Color; repeated names are all sent.
                query.AddFilterValue($"Flags.{flag.Name}", flag.Value);
            }
        }

        /// <summary>
        /// Applies search properties and text first, then flags, then the property's matching
        /// values; with no flags and no matching values only the text search is applied.
        /// </summary>
        private void ApplyFilters<TResult>(IFlagValueSink<TResult> query, string searchText)
        {
            query.SetSearchProperties(anyPropertyMatchesSearchTermFilter.AvailableProperties);
            query.SetSearchText(searchText);

            ApplyFlags(query);

            foreach (string value in propertyMatchesAnySearchTermFilter.MatchingValues)
            {
                query.AddFilterValue(propertyMatchesAnySearchTermFilter.PropertyName, value);
            }
        }
    }
}
