using System;
using System.Collections.Generic;

namespace App.Listing
{
    /// <summary>
    /// The local item server: runs a query and gives its result. StateChanged tells that the server
    /// went up or down.
    /// </summary>
    public interface ILocalServer
    {
        event Action StateChanged;

        TResult Execute<TResult>(IQuery<TResult> query);
    }

    /// <summary>
    /// A query the local server answers with a TResult.
    /// </summary>
    public interface IQuery<TResult>
    {
    }

    /// <summary>
    /// A query narrowed by search text over some properties and by key/value filters; filters under
    /// one key match any of their values.
    /// </summary>
    public interface IFlagValueSink<TResult> : IQuery<TResult>
    {
        void SetSearchProperties(IEnumerable<string> properties);

        void SetSearchText(string searchText);

        void AddFilterValue(string key, string value);

        void Add(string key, string value);
    }

    /// <summary>
    /// Counts the items that match.
    /// </summary>
    public interface IIntQuery : IFlagValueSink<int>
    {
    }

    /// <summary>
    /// Gives page PageNumber (1-based) of the matching items, PageSize items a page.
    /// </summary>
    public interface IPagedQuery : IFlagValueSink<IEnumerable<ListItem>>
    {
        int PageSize { get; set; }

        int PageNumber { get; set; }
    }

    /// <summary>
    /// Gives every matching item.
    /// </summary>
    public interface IDictionaryQuery : IQuery<IEnumerable<ListItem>>
    {
    }

    /// <summary>
    /// Builds the queries of a listing. Flags are keyed by flag name; matchingValues are the terms
    /// of the property search.
    /// </summary>
    public interface IQueryObjectFactory
    {
        IIntQuery CreateCountQuery();

        IPagedQuery CreatePagedQuery();

        IDictionaryQuery CreateAllItemsQuery(IDictionary<string, string> flags, string searchText, IEnumerable<string> matchingValues);

        /// <summary>
        /// The query's result is the 1-based page that holds the item at the given page size.
        /// </summary>
        IQuery<int> CreateIndexQuery(string id, int pageSize, IDictionary<string, string> flags, string searchText, IEnumerable<string> matchingValues);

        /// <summary>
        /// A query for the distinct values the items that match its filters have under the listing's
        /// property.
        /// </summary>
        IFlagValueSink<IEnumerable<string>> Create();
    }
}
