/*
 * Holds the state objects one search listing runs on, and the small factories that make them. The
 * selection, flag, search text and property filters keep their values in private fields. Most
 * raise their change event only when a call really changes something, so repeated or empty changes
 * wake no listeners. The paging, server, item count and query types mostly pass through to
 * App.Listing base classes. ServiceSeventeenImpl connects every piece through one PipelineFactory,
 * and ServiceFourteenImpl and ServiceEighteenImpl build the query side from the same filters and
 * paging.
 */
namespace Support
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using App.Listing;
    using LineArrayPlugin;

    /// <summary>
    /// Selected database items, compared by Id; a single selection holds at most one item, so
    /// adding one replaces the other.
    /// </summary>
    public class ProjectFileSelection : Selection
    {
        /// <summary>
        /// Kept in selection order. Id is the identity, so two different objects with one Id count
        /// as one item.
        /// </summary>
        private readonly List<ProjectFile> items = new List<ProjectFile>();
        /// <summary>
        /// Fixed at construction; false keeps the selection to at most one item.
        /// </summary>
        private readonly bool multiple;

        public ProjectFileSelection(bool multiple)
        {
            this.multiple = multiple;
        }

        public event Action SelectionChanged;

        /// <summary>
        /// A new array on each read, so callers can enumerate while the selection changes and
        /// cannot alter the list.
        /// </summary>
        public IEnumerable<ProjectFile> SelectedItems => items.ToArray();

        IEnumerable<ListItem> ISelection.SelectedItems => items.ToArray();

        /// <summary>
        /// Clearing an empty selection raises nothing; a real clear raises SelectionChanged once.
        /// </summary>
        public void ClearSelection()
        {
            if (items.Count == 0)
            {
                return;
            }
            items.Clear();
            EventHelper.Raise(SelectionChanged);
        }

        /// <summary>
        /// Selecting an Id that is already present does nothing and raises nothing, even in single
        /// mode. In single mode the old item is cleared and the new one added with one
        /// SelectionChanged. For example, holding A and then Select(B) leaves only B and raises
        /// once.
        /// </summary>
        public void Select(ProjectFile item)
        {
            Guard.NotNull(item, "item");
            if (items.Any(selected => selected.Id == item.Id))
            {
                return;
            }
            if (!multiple)
            {
                items.Clear();
            }
            items.Add(item);
            EventHelper.Raise(SelectionChanged);
        }

        public void Deselect(ProjectFile item)
        {
            Guard.NotNull(item, "item");
            // RemoveAll drops every item with that Id, and the event fires once only when at least
            // one was removed.
            if (items.RemoveAll(selected => selected.Id == item.Id) > 0)
            {
                EventHelper.Raise(SelectionChanged);
            }
        }

        /// <summary>
        /// AddItem and RemoveItem only call Select and Deselect, so the same Id and single-mode
        /// rules apply.
        /// </summary>
        public void AddItem(ProjectFile item)
        {
            Select(item);
        }

        public void RemoveItem(ProjectFile item)
        {
            Deselect(item);
        }

        /// <summary>
        /// The entry points used through the selection interface. An item that is not a ProjectFile
        /// is rejected with ArgumentException before anything changes.
        /// </summary>
        public void AddToSelection(ListItem item)
        {
            Select(AsProjectFile(item));
        }

        public void RemoveFromSelection(ListItem item)
        {
            Deselect(AsProjectFile(item));
        }

        /// <summary>
        /// A null item also fails the 'as' test, so null gets this same ArgumentException and never
        /// reaches Select or Deselect.
        /// </summary>
        private static ProjectFile AsProjectFile(ListItem item)
        {
            var file = item as ProjectFile;
            if (file == null)
            {
                throw new ArgumentException("Only database items can be selected.", "item");
            }
            return file;
        }
    }

    public class FlagSetFilter : FlagFilter
    {
        /// <summary>
        /// Each flag at most once, in the order added.
        /// </summary>
        private readonly List<Flag> flags = new List<Flag>();

        public FlagSetFilter(IEnumerable<ItemFilterOption> initial)
        {
            if (initial != null)
            {
                // Duplicate initial options are dropped. A null sequence gives an empty set, and
                // no FlagsChanged is raised during construction.
                flags.AddRange(initial.Select(option => (Flag)option).Distinct());
            }
        }

        public event Action FlagsChanged;

        /// <summary>
        /// A copy on each read, so callers cannot change the set directly.
        /// </summary>
        public IEnumerable<Flag> Flags => flags.ToArray();

        /// <summary>
        /// The same flags turned back into options, copied anew each time it is read.
        /// </summary>
        public IEnumerable<ItemFilterOption> ActiveFilters => flags.Select(flag => (ItemFilterOption)flag).ToArray();

        public IEnumerable<ItemFilterOption> Filters => ActiveFilters;

        /// <summary>
        /// Adding a flag already present changes nothing and raises nothing.
        /// </summary>
        public void SelectFlag(Flag flag)
        {
            if (flags.Contains(flag))
            {
                return;
            }
            flags.Add(flag);
            EventHelper.Raise(FlagsChanged);
        }

        public void DeselectFlag(Flag flag)
        {
            // Remove takes only the first match, which is the only one because duplicates are
            // never added; the event fires only when something was removed.
            if (flags.Remove(flag))
            {
                EventHelper.Raise(FlagsChanged);
            }
        }

        /// <summary>
        /// Add and AddFilter both go through SelectFlag, so the duplicate check applies to them
        /// too.
        /// </summary>
        public void Add(ItemFilterOption option)
        {
            SelectFlag(option);
        }

        public void AddFilter(ItemFilterOption option)
        {
            SelectFlag(option);
        }
    }

    public class SearchTextFilter : SearchTermBoxFilter
    {
        /// <summary>
        /// Never null: it starts empty and a null assignment is stored as empty.
        /// </summary>
        private string searchText = string.Empty;

        public SearchTextFilter(IEnumerable<string> properties)
        {
            // Copied once at construction; null gives an empty list.
            AvailableProperties = (properties ?? Enumerable.Empty<string>()).ToArray();
        }

        public event Action SearchTextChanged;

        public IEnumerable<string> AvailableProperties { get; private set; }

        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                // Null and empty count as the same text, so setting null on an empty box raises
                // nothing. Setting "abc" twice raises SearchTextChanged only once.
                string text = value ?? string.Empty;
                if (text == searchText)
                {
                    return;
                }
                searchText = text;
                EventHelper.Raise(SearchTextChanged);
            }
        }
    }

    public class PropertyTermsFilter : ManufacturerFilter
    {
        /// <summary>
        /// Never null; starts empty.
        /// </summary>
        private IEnumerable<string> matchingValues = new string[0];

        public PropertyTermsFilter(string propertyName)
        {
            Guard.NotNull(propertyName, "propertyName");
            PropertyName = propertyName;
        }

        public event Action SearchChanged;

        public string PropertyName { get; private set; }

        public IEnumerable<string> MatchingValues
        {
            get
            {
                return matchingValues;
            }
            set
            {
                // Duplicates are dropped and the values copied, and SearchChanged is raised on
                // every set, even when the values are unchanged. For example, setting "A","A","B"
                // stores "A","B".
                matchingValues = (value ?? Enumerable.Empty<string>()).Distinct().ToArray();
                EventHelper.Raise(SearchChanged);
            }
        }
    }

    /// <summary>
    /// Adds no members; TotalCountSource does the work, and the type also serves as ItemInfo.
    /// </summary>
    public class ItemCount : TotalCountSource, ItemInfo
    {
    }

    public class PagedItems : App.Listing.Pagination, Pagination
    {
        public PagedItems(ItemInfo itemInfo)
            : base(itemInfo)
        {
        }

        public int PageCount => ItemsPerPage;
    }

    public class ServerState : ServerStateTracker, LocalServerState
    {
        public ServerState(ILocalServer server)
            : base(server)
        {
        }
    }

    public class CurrentPageItems : ItemSource, ItemsOnPageState
    {
        /// <summary>
        /// Only the ProjectFile items of the current page; other kinds in PageItems are left out.
        /// </summary>
        public IEnumerable<ProjectFile> Items => PageItems.OfType<ProjectFile>();
    }

    public class FilteredItems : QueryContext, FilterState
    {
        public FilteredItems(FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, App.Listing.IQueryObjectFactory queryObjectFactory, Pagination pagination, ILocalServer server, IServerState serverState)
            : base(flagFilter, manufacturerFilter, searchTermBoxFilter, queryObjectFactory, pagination, server, serverState)
        {
        }
    }

    public class ItemPageQuery : PageQuery
    {
        /// <summary>
        /// Made by ServiceEighteenImpl through QueryExecutorFactory.CreateFilter over the same
        /// filters and paging.
        /// </summary>
        private readonly IItemIndexer indexer;

        public ItemPageQuery(IItemIndexer indexer)
        {
            this.indexer = indexer;
        }

        public int IndexOf(ListItem item)
        {
            return indexer.IndexOf(item);
        }

        public int GetPageOf(ProjectFile item)
        {
            return indexer.IndexOf(item);
        }
    }

    public class ServiceOneImpl : IServiceOne
    {
        /// <summary>
        /// Multi and single selections differ only in the flag passed to ProjectFileSelection.
        /// </summary>
        public Selection CreateMultiSelection()
        {
            return new ProjectFileSelection(true);
        }

        public Selection CreateSingleSelection()
        {
            return new ProjectFileSelection(false);
        }
    }

    public class ServiceTwoImpl : FlagFilterFactory
    {
        public SearchTermBoxFilter Create(IEnumerable<string> properties)
        {
            return new SearchTextFilter(properties);
        }
    }

    public class ServiceThreeImpl : IServiceThree
    {
        public ManufacturerFilter Create(string propertyName)
        {
            return new PropertyTermsFilter(propertyName);
        }
    }

    public class ServiceFourImpl : IServiceFour
    {
        /// <summary>
        /// Builds a FlagSetFilter from the options; null options give an empty set.
        /// </summary>
        public FlagFilter twlp(IEnumerable<ItemFilterOption> flags)
        {
            return new FlagSetFilter(flags);
        }
    }

    public class ServiceFiveImpl : IServiceFive
    {
        public Pagination Create(ItemInfo itemInfo)
        {
            return new PagedItems(itemInfo);
        }
    }

    public class ServiceSixImpl : IServiceSix
    {
        private readonly DatabaseService server;

        public ServiceSixImpl(DatabaseService server)
        {
            this.server = server;
        }

        public LocalServerState Create()
        {
            // A new ServerState on each call, every one over the DatabaseService given at
            // construction.
            return new ServerState(server);
        }
    }

    public class ServiceTwelveImpl : IServiceTwelve
    {
        public ItemInfo Create()
        {
            return new ItemCount();
        }
    }

    public class ServiceThirteenImpl : IServiceThirteen
    {
        public ItemsOnPageState Create()
        {
            return new CurrentPageItems();
        }
    }

    /// <summary>
    /// Each query context gets its own server state, as 016's ItemQueryFactory does.
    /// </summary>
    public class ServiceFourteenImpl : CombinedFilterFactory
    {
        private readonly LineArrayPlugin.IQueryObjectFactory queryObjectFactory;
        private readonly DatabaseService server;
        private readonly IServiceSix serverStateFactory;

        public ServiceFourteenImpl(LineArrayPlugin.IQueryObjectFactory queryObjectFactory, DatabaseService server, IServiceSix serverStateFactory)
        {
            this.queryObjectFactory = queryObjectFactory;
            this.server = server;
            this.serverStateFactory = serverStateFactory;
        }

        public FilterState Create(FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination)
        {
            // The three filters and the paging are passed on unchanged, together with the query
            // factory and server shared by all contexts.
            return new FilteredItems(flagFilter, manufacturerFilter, searchTermBoxFilter, queryObjectFactory, pagination, server, serverStateFactory.Create());
        }
    }

    /// <summary>
    /// ServiceFifteenImpl and ServiceSixteenImpl add no members; their base factories do all the
    /// work.
    /// </summary>
    public class ServiceFifteenImpl : ObservationFactory, IServiceFifteen
    {
    }

    public class ServiceSixteenImpl : BindingFactory, IServiceSixteen
    {
    }

    public class ServiceSeventeenImpl : IServiceSeventeen
    {
        /// <summary>
        /// One PipelineFactory per instance, reused by every Connect call.
        /// </summary>
        private readonly IListingBindingsFactory bindings = new PipelineFactory();

        public IDisposable Connect(IServiceFifteen pageUpdaterFactory, IServiceSixteen selectionSyncFactory, FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination, ItemsOnPageState itemsOnPage, FilterState filterState, PageQuery pageQuery, Selection selection, LocalServerState serverState, ItemInfo itemInfo)
        {
            // All twelve pieces go to CreateBindings in one call, and the caller gets back the
            // IDisposable it returns.
            return bindings.CreateBindings(pageUpdaterFactory, selectionSyncFactory, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination, itemsOnPage, filterState, pageQuery, selection, serverState, itemInfo);
        }
    }

    public class ServiceEighteenImpl : IServiceEighteen
    {
        private readonly IFilterFactory filterFactory;

        public ServiceEighteenImpl(LineArrayPlugin.IQueryObjectFactory queryObjectFactory)
        {
            // The executor factory is made once here and serves every page query this instance
            // makes.
            filterFactory = new QueryExecutorFactory(queryObjectFactory);
        }

        public PageQuery Create(DatabaseService server, FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination)
        {
            // Each call runs CreateFilter with the server passed in, not a stored one, and wraps
            // the resulting indexer.
            return new ItemPageQuery(filterFactory.CreateFilter(server, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination));
        }

        public PageQuery CreatePageQuery(DatabaseService server, FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination)
        {
            // Only calls Create.
            return Create(server, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination);
        }
    }
}
