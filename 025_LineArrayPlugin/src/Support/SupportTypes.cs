namespace Support
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using App.Listing;
    using LineArrayPlugin;

    // The listing of the local database under the program's names. Each type here is the 016
    // listing type (App.Listing) it derives from, with the members the program calls.

    /// <summary>
    /// A flag filter value (App.Listing.Flag): the items whose field Name has Value.
    /// </summary>
    public struct ItemFilterOption
    {
        public ItemFilterOption(string name, string value)
            : this()
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        public static implicit operator Flag(ItemFilterOption option)
        {
            return new Flag(option.Name, option.Value);
        }

        public static implicit operator ItemFilterOption(Flag flag)
        {
            return new ItemFilterOption(flag.Name, flag.Value);
        }
    }

    /// <summary>
    /// The flags selected now (IFlagSet); Add and AddFilter select one, ActiveFilters and Filters
    /// are the selected ones.
    /// </summary>
    public interface FlagFilter : App.Listing.IFlagSet
    {
        IEnumerable<ItemFilterOption> ActiveFilters { get; }

        IEnumerable<ItemFilterOption> Filters { get; }

        void Add(ItemFilterOption option);

        void AddFilter(ItemFilterOption option);
    }

    /// <summary>
    /// The search text over some properties (ISearchText).
    /// </summary>
    public interface SearchTermBoxFilter : ISearchText
    {
    }

    /// <summary>
    /// The terms searched for in one property, the manufacturer (IPropertySearch).
    /// </summary>
    public interface ManufacturerFilter : IPropertySearch
    {
    }

    /// <summary>
    /// The number of items that match the filters (IFilteredItemCount).
    /// </summary>
    public interface ItemInfo : IFilteredItemCount
    {
    }

    /// <summary>
    /// The current page (1-based) of PageCount pages.
    /// </summary>
    public interface PageNumberState
    {
        int CurrentPage { get; set; }

        int PageCount { get; }
    }

    /// <summary>
    /// The listing's pagination (IPagination).
    /// </summary>
    public interface Pagination : IPagination, PageNumberState
    {
        new int CurrentPage { get; set; }
    }

    /// <summary>
    /// Whether the local server answers (IServerState).
    /// </summary>
    public interface LocalServerState : IServerState
    {
    }

    /// <summary>
    /// The items of the current page (IPageItems); Items are the database items.
    /// </summary>
    public interface ItemsOnPageState : IPageItems
    {
        IEnumerable<ProjectFile> Items { get; }
    }

    /// <summary>
    /// The selected database items (IMutableSelection); the search dialogs hand it on as the
    /// ItemSelector their navigators step through.
    /// </summary>
    public interface Selection : IMutableSelection, ItemSelector
    {
        new IEnumerable<ProjectFile> SelectedItems { get; }
    }

    /// <summary>
    /// A selection that items are put into and taken out of one by one.
    /// </summary>
    public interface ItemSelector
    {
        IEnumerable<ProjectFile> SelectedItems { get; }

        void Select(ProjectFile item);

        void Deselect(ProjectFile item);

        void AddItem(ProjectFile item);

        void RemoveItem(ProjectFile item);
    }

    /// <summary>
    /// The count, page and all-items queries under the current filters (IItemQuery).
    /// </summary>
    public interface FilterState : IItemQuery
    {
    }

    /// <summary>
    /// The page an item is on under the current filters (IItemIndexer).
    /// </summary>
    public interface PageQuery : IItemIndexer
    {
        int GetPageOf(ProjectFile item);
    }

    public interface IServiceOne
    {
        Selection CreateMultiSelection();

        Selection CreateSingleSelection();
    }

    public interface FlagFilterFactory
    {
        SearchTermBoxFilter Create(IEnumerable<string> properties);
    }

    public interface IServiceThree
    {
        ManufacturerFilter Create(string propertyName);
    }

    public interface IServiceFour
    {
        FlagFilter twlp(IEnumerable<ItemFilterOption> flags);
    }

    public interface IServiceFive
    {
        Pagination Create(ItemInfo itemInfo);
    }

    public interface IServiceSix
    {
        LocalServerState Create();
    }

    public interface IServiceTwelve
    {
        ItemInfo Create();
    }

    public interface IServiceThirteen
    {
        ItemsOnPageState Create();
    }

    public interface CombinedFilterFactory
    {
        FilterState Create(FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination);
    }

    public interface IServiceFifteen : IPageUpdaterFactory
    {
    }

    public interface IServiceSixteen : ISelectionSyncFactory
    {
    }

    public interface IServiceSeventeen
    {
        IDisposable Connect(IServiceFifteen pageUpdaterFactory, IServiceSixteen selectionSyncFactory, FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination, ItemsOnPageState itemsOnPage, FilterState filterState, PageQuery pageQuery, Selection selection, LocalServerState serverState, ItemInfo itemInfo);
    }

    public interface IServiceEighteen
    {
        PageQuery Create(DatabaseService server, FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination);

        PageQuery CreatePageQuery(DatabaseService server, FlagFilter flagFilter, ManufacturerFilter manufacturerFilter, SearchTermBoxFilter searchTermBoxFilter, Pagination pagination);
    }
}
