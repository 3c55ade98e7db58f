/*
 * Provides in-memory fakes for the listing pipeline. ListingFakeServer keeps property-bag items
 * keyed by "Id" and answers queries it created itself. Each query carries a Kind and a set of
 * filters, and Execute dispatches on Kind to return a count, a page, all items, a page number, or
 * the distinct values of one property. ListingFakeListing fills a server with ten items, builds
 * the flag, search, pagination, query, indexer and state components over it, and lets tests bind
 * them into one pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Listing;

/// <summary>
/// An in-memory local server for the listing tests: items are property bags, queries filter them.
/// </summary>
public class ListingFakeServer : ILocalServer, IQueryObjectFactory
{
    /// <summary>
    /// Items are keyed by "Id", so duplicate ids make the constructor's ToDictionary throw.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, string>> items;
    private readonly string propertyName;
    /// <summary>
    /// While Fails is true, every Execute throws.
    /// </summary>
    public bool Fails;
    /// <summary>
    /// Executed is incremented before the Fails check, so failed calls are counted too.
    /// </summary>
    public int Executed;

    public ListingFakeServer(string propertyName, IEnumerable<Dictionary<string, string>> items)
    {
        this.propertyName = propertyName;
        this.items = items.ToDictionary(item => item["Id"]);
    }

    public event Action StateChanged;

    public void RaiseStateChanged() => StateChanged?.Invoke();

    public TResult Execute<TResult>(IQuery<TResult> query)
    {
        Executed++;
        if (Fails)
            throw new InvalidOperationException("server down");
        // The cast means only Query objects made by this server can be executed.
        var q = (Query)query;
        var matches = items.Values.Where(q.Matches).ToList();
        object result;
        switch (q.Kind)
        {
            case "count": result = matches.Count; break;
            // Pages are 1-based: page 2 with a page size of 3 skips 3 items.
            case "page": result = matches.Skip(q.PageSize * (q.PageNumber - 1)).Take(q.PageSize).Select(ToItem).ToList(); break;
            case "all": result = matches.Select(ToItem).ToList(); break;
            // The page holding the id is its index divided by the page size, plus one. Index 4
            // with size 3 gives 4 / 3 + 1 = 2. An absent id gives -1, which for sizes above one
            // lands on page 1.
            case "index": result = matches.FindIndex(item => item["Id"] == q.Id) / q.PageSize + 1; break;
            // Any other kind, such as "values", lists the distinct values of the configured
            // property.
            default: result = matches.Select(item => item[propertyName]).Distinct().ToList(); break;
        }
        // TResult must match the kind: int for count and index, List<ListItem> for page and all,
        // and List<string> otherwise.
        return (TResult)result;
    }

    private static ListItem ToItem(Dictionary<string, string> item) => new ListItem { Id = item["Id"] };

    public IIntQuery CreateCountQuery() => new Query { Kind = "count" };

    public IPagedQuery CreatePagedQuery() => new Query { Kind = "page" };

    public IDictionaryQuery CreateAllItemsQuery(IDictionary<string, string> flags, string searchText, IEnumerable<string> matchingValues) =>
        Filtered(new Query { Kind = "all" }, flags, searchText, matchingValues);

    public IQuery<int> CreateIndexQuery(string id, int pageSize, IDictionary<string, string> flags, string searchText, IEnumerable<string> matchingValues) =>
        Filtered(new Query { Kind = "index", Id = id, PageSize = pageSize }, flags, searchText, matchingValues);

    /// <summary>
    /// This values query starts with no filters; whatever the caller adds through the sink narrows
    /// it.
    /// </summary>
    public IFlagValueSink<IEnumerable<string>> Create() => new Query { Kind = "values" };

    private Query Filtered(Query query, IDictionary<string, string> flags, string searchText, IEnumerable<string> matchingValues)
    {
        // Flag keys get a "Flags." prefix so they match item keys such as "Flags.Line".
        foreach (var flag in flags)
            query.Add("Flags." + flag.Key, flag.Value);
        foreach (var value in matchingValues)
            query.Add(propertyName, value);
        // Text search always runs over Name only.
        query.SetSearchProperties(new[] { "Name" });
        query.SetSearchText(searchText);
        return query;
    }

    private class Query : IIntQuery, IPagedQuery, IDictionaryQuery, IFlagValueSink<IEnumerable<string>>
    {
        /// <summary>
        /// Each key holds a set of allowed values. An item must match every key, but only one value
        /// per key.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> filters = new Dictionary<string, HashSet<string>>();
        private IEnumerable<string> searchProperties = new string[0];
        private string searchText = "";
        public string Kind, Id;
        public int PageSize { get; set; }
        public int PageNumber { get; set; }

        public void SetSearchProperties(IEnumerable<string> properties) => searchProperties = properties;

        /// <summary>
        /// Null becomes "", which turns text search off.
        /// </summary>
        public void SetSearchText(string text) => searchText = text ?? "";

        public void AddFilterValue(string key, string value)
        {
            if (!filters.ContainsKey(key))
                filters[key] = new HashSet<string>();
            filters[key].Add(value);
        }

        public void Add(string key, string value) => AddFilterValue(key, value);

        public bool Matches(Dictionary<string, string> item) =>
            filters.All(filter => item.TryGetValue(filter.Key, out var value) && filter.Value.Contains(value))
            && (searchText == "" || searchProperties.Any(p => item.TryGetValue(p, out var value) && value.Contains(searchText)));
    }
}

/// <summary>
/// One listing over ten items i0..i9: Maker A for even numbers, B for odd; flag Line=1 for i0..i5.
/// </summary>
public class ListingFakeListing
{
    /// <summary>
    /// The server filters on Maker, so value queries list A and B.
    /// </summary>
    public readonly ListingFakeServer Server = new ListingFakeServer("Maker", Enumerable.Range(0, 10).Select(i => new Dictionary<string, string>
    {
        ["Id"] = "i" + i, ["Name"] = "Box " + i, ["Maker"] = i % 2 == 0 ? "A" : "B", ["Flags.Line"] = i < 6 ? "1" : "0",
    }));
    public readonly IFlagSet Flags = new FlagFilterFactory().CreateFlagSet(new[] { new Flag("Line", "1") });
    public readonly IPropertySearch Makers = new PropertyFilterFactory().CreatePropertySearch("Maker");
    public readonly ISearchText Text = new PropertySearchFactory().CreateSearchText(new[] { "Name" });
    public readonly IFilteredItemCount Count = new TotalCountSourceFactory().CreateFilteredItemCount();
    public readonly IPageItems PageItems = new ItemSourceFactory().CreatePageItems();
    public readonly IMutableSelection Selection = new SelectionFactory().GetPreviewSelection();
    public readonly IPagination Pagination;
    public readonly IServerState State;
    public readonly IItemQuery Query;
    public readonly IItemIndexer Indexer;

    /// <summary>
    /// Pagination, Query and Indexer depend on other instance fields, and C# field initializers
    /// cannot read those, so they are built here.
    /// </summary>
    public ListingFakeListing()
    {
        Pagination = new PaginationFactory().CreatePagination(Count);
        var states = new StateTrackerFactory(Server);
        State = states.CreateServerState();
        // Server is passed twice, once as the local server and once as the query factory.
        Query = new ItemQueryFactory(Server, Server, states).CreateQuery(Flags, Makers, Text, Pagination);
        Indexer = new QueryExecutorFactory(Server).CreateFilter(Server, Flags, Makers, Text, Pagination);
    }

    /// <summary>
    /// All the components are connected in one call, and the caller owns the returned IDisposable.
    /// </summary>
    public IDisposable Bind() => new PipelineFactory().CreateBindings(new ObservationFactory(), new BindingFactory(), Flags, Makers, Text, Pagination, PageItems, Query, Indexer, Selection, State, Count);

    /// <summary>
    /// PageIds lists the ids of the items currently on the page, in order.
    /// </summary>
    public string[] PageIds => PageItems.PageItems.Select(item => item.Id).ToArray();
}
