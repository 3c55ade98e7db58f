/*
 * Locates an item within the filtered listing and holds a single-item selection. CountQuery builds
 * an index query from the item's Id, the page size and the current flag, search-text and
 * property-value filters, then runs it directly on the local server. QueryExecutorFactory wires a
 * CountQuery to a given server and filter set. SingleItemSelection keeps zero or one item and
 * compares items by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Listing
{
    /// <summary>
    /// Reads the filter objects on each IndexOf call, so the result reflects the filters in force
    /// at that moment.
    /// </summary>
    internal class CountQuery : IItemIndexer
    {
        private readonly ILocalServer localServer;

        private readonly IFlagSet flagsMatchSpecificValuesFilter;
        private readonly IPropertySearch propertyMatchesAnySearchTermFilter;
        private readonly ISearchText anyPropertyMatchesSearchTermFilter;
        private readonly IPagination pagination;
        private readonly IQueryObjectFactory standardQueryObjectFactory;

        public CountQuery(
            ILocalServer localServer,
            IFlagSet flagsMatchSpecificValuesFilter,
            IPropertySearch propertyMatchesAnySearchTermFilter,
            ISearchText anyPropertyMatchesSearchTermFilter,
            IPagination pagination,
            IQueryObjectFactory standardQueryObjectFactory)
        {
            Guard.RequireNotNull(localServer, "localServer");
            Guard.RequireNotNull(flagsMatchSpecificValuesFilter, "flagsMatchSpecificValuesFilter");
            Guard.RequireNotNull(propertyMatchesAnySearchTermFilter, "propertyMatchesAnySearchTermFilter");
            Guard.RequireNotNull(anyPropertyMatchesSearchTermFilter, "anyPropertyMatchesSearchTermFilter");
            Guard.RequireNotNull(pagination, "pagination");
            Guard.RequireNotNull(standardQueryObjectFactory, "standardQueryObjectFactory");

            this.localServer = localServer;

            this.flagsMatchSpecificValuesFilter = flagsMatchSpecificValuesFilter;
            this.propertyMatchesAnySearchTermFilter = propertyMatchesAnySearchTermFilter;
            this.anyPropertyMatchesSearchTermFilter = anyPropertyMatchesSearchTermFilter;
            this.pagination = pagination;
            this.standardQueryObjectFactory = standardQueryObjectFactory;
        }

        public int IndexOf(ListItem item)
        {
            // For flags that share a name, the last value wins.
            // RequestedPage is the page size.
            IQuery<int> query = standardQueryObjectFactory.CreateIndexQuery(
                item.Id,
                pagination.RequestedPage,
                flagsMatchSpecificValuesFilter.Flags.GroupBy(flag => flag.Name).ToDictionary(group => group.Key, group => group.Last().Value),
                anyPropertyMatchesSearchTermFilter.SearchText,
                propertyMatchesAnySearchTermFilter.MatchingValues
            );

            // Unlike QueryContext, this call neither checks nor sets a faulted state, and any
            // exception from Execute reaches the caller.
            return localServer.Execute(query);
        }
    }

    public class QueryExecutorFactory : IFilterFactory
    {
        private readonly IQueryObjectFactory queryObjectFactory;

        /// <summary>
        /// The factory is stored without a check; a null value is caught by CountQuery's guard only
        /// when CreateFilter runs.
        /// </summary>
        public QueryExecutorFactory(IQueryObjectFactory queryObjectFactory)
        {
            this.queryObjectFactory = queryObjectFactory;
        }


        public IItemIndexer CreateFilter(ILocalServer localServer, IFlagSet flagSet, IPropertySearch propertySearch, ISearchText searchText, IPagination pagination)
        {
            // Each call returns a new CountQuery that shares this factory's query object factory.
            return new CountQuery(localServer, flagSet, propertySearch, searchText, pagination, queryObjectFactory);
        }
    }

    /// <summary>
    /// Holds at most one item, and adding a different item replaces the current one.
    /// </summary>
    public class SingleItemSelection : IMutableSelection, ISelection
    {
        private IEnumerable<ListItem> selectedItems;

        public SingleItemSelection()
        {
            SelectedItems = new ListItem[0];
        }

        public IEnumerable<ListItem> SelectedItems
        {
            get => selectedItems;
            private set => selectedItems = value;
        }

        public event Action SelectionChanged;

        public void ClearSelection()
        {
            if (!SelectedItems.Any())
            {
                return;
            }

            SelectedItems = new ListItem[0];
            EventRaiser.Raise(SelectionChanged);
        }

        public void RemoveFromSelection(ListItem item)
        {
            // All is true for an empty selection, so removing from an empty selection does
            // nothing, and so does removing an item whose Id differs from the held item.
            if (SelectedItems.All(IsOtherItem))
            {
                return;
            }


            // ClearSelection raises SelectionChanged, so a successful removal raises it exactly
            // once.
            ClearSelection();

            return;

            bool IsOtherItem(ListItem candidate)
            {
                return candidate.Id != item.Id;
            }
        }

        public void AddToSelection(ListItem item)
        {
            // Example: with Id 5 selected, adding another item with Id 5 does nothing, while
            // adding Id 7 replaces it and raises SelectionChanged once.
            if (SelectedItems.Any(Matches))
            {
                return;
            }

            SelectedItems = new[] {item};
            EventRaiser.Raise(SelectionChanged);

            return;

            bool Matches(ListItem candidate)
            {
                return candidate.Id == item.Id;
            }
        }
    }
}
