/*
 * Declares the contracts of the item listing: filter state (flags, property search, free search
 * text), pagination, the current page's items, selection and a server fault flag. It also declares
 * one factory interface per component, so each component is built from the others it depends on.
 * Most state interfaces pair settable values with an Action event, and the classes in this
 * namespace keep them consistent by subscribing to those events. Filter changes flow into item
 * queries, query results into the page items and filtered count, and page items into rebuilt
 * panels. Several members return plain object views, leaving the concrete control type to the
 * implementer.
 */
namespace App.Listing
{

    using System;
    using System.Collections.Generic;
    using Shared;


    internal static class BuildInfo
    {
        internal const string FullVersion = "0.89.0.224";
        internal const string Tag = "";
        internal const string Year = "2021";
        internal const string MajorRevision = "5";
        internal const string MinorRevision = "5";
    }

    
    /// <summary>
    /// Supplies two separate selections, a main one and a preview one, each with its own change
    /// event and clear operation.
    /// </summary>
    public interface ISelectionProvider
    {
        IMutableSelection GetSelection();
        IMutableSelection GetPreviewSelection();
    }

    public interface IFilterControllerFactory
    {
        IFlagMatchState CreateMatchState(IEnumerable<Flag> flags, IFlagSet flagSet, Shared.ItemFilterModel filterModel);
    }

    public interface IFlagMatchState
    {
        object MatchState { get; }
    }

    /// <summary>
    /// Set of currently selected flags; FlagsChanged tells listeners such as the flag checkbox sync
    /// and the flags view model to re-read Flags after a select or deselect.
    /// </summary>
    public interface IFlagSet
    {
        IEnumerable<Flag> Flags { get; }
        event Action FlagsChanged;
        void DeselectFlag(Flag flag);
        void SelectFlag(Flag flag);
    }

    public interface IFlagsViewModelFactory
    {
        IFlagsViewModel CreateFlagsViewModel(IFlagSet flagSet, IPropertySearch propertySearch, IServerState serverState);
    }

    public interface IFlagsViewModel
    {
        object FlagsView { get; }
    }

    public interface IPageItemsFactory
    {
        IPageItems CreatePageItems();
    }

    /// <summary>
    /// Holds the items shown on the current page; setters in this namespace replace the whole
    /// sequence, and the panels presenter rebuilds its panels on PageItemsChanged.
    /// </summary>
    public interface IPageItems
    {
        IEnumerable<ListItem> PageItems { get; set; }
        event Action PageItemsChanged;
    }

    public interface IServerStateFactory
    {
        IServerState CreateServerState();
    }

    /// <summary>
    /// Shared fault flag: the flags view model sets IsFaulted to true when a server call throws and
    /// skips server calls while it is set, and the panels presenter then shows a faulted state;
    /// StateChanged announces the change.
    /// </summary>
    public interface IServerState : IDisposable
    {
        bool IsFaulted { get; set; }
        event Action StateChanged;
    }

    public interface IPageUpdaterFactory
    {
        IDisposable CreatePageUpdater(IPagination pagination, IPageItems pageItems, IItemQuery query);
    }

    /// <summary>
    /// Queries over the filtered items: the total count, the items of the current page only, and
    /// the full filtered set, which selection pruning compares against by item Id.
    /// </summary>
    public interface IItemQuery 
    {
        int CountFilteredItems();
        IEnumerable<ListItem> GetPageItems();
        IEnumerable<ListItem> GetAllFilteredItems();
    }

    public interface IListingBindingsFactory
    {
        IDisposable CreateBindings(IPageUpdaterFactory pageUpdaterFactory, ISelectionSyncFactory selectionSyncFactory, IFlagSet flagSet, IPropertySearch propertySearch, ISearchText searchText, IPagination pagination, IPageItems pageItems,
                                         IItemQuery query, IItemIndexer itemIndexer, IMutableSelection selection, IServerState serverState, IFilteredItemCount filteredItemCount);
    }

    public interface ISelectionSyncFactory
    {
        IDisposable CreateSelectionSync(IMutableSelection selection, IFlagSet flagSet, IPropertySearch propertySearch, ISearchText searchText, IPagination pagination,
                                                IServerState serverState, IFilteredItemCount filteredItemCount, IPageItems pageItems, IItemQuery query, IItemIndexer itemIndexer);
    }

    /// <summary>
    /// Selection that can announce changes and be cleared; the base ISelection only adds and
    /// removes single items.
    /// </summary>
    public interface IMutableSelection : ISelection
    {
        event Action SelectionChanged;
        void ClearSelection();
    }

    public interface ISelection
    {
        IEnumerable<ListItem> SelectedItems { get; }
        void AddToSelection(ListItem item);
        void RemoveFromSelection(ListItem item);
    }

    public interface IFilteredItemCountProvider
    {
        IFilteredItemCount CreateFilteredItemCount();
    }

    public interface IFilteredItemCount
    {
        int FilteredItemCount { get; set; }
        event Action FilteredItemCountChanged;
    }

    public interface IPaginationBinder
    {
        IPaginationViewProvider BindPagination(IPagination pagination);
    }

    public interface IPaginationViewProvider
    {
        object PaginationView { get; }
    }

    public interface ISearchTextBinderFactory
    {
        ISearchTextViewProvider CreateSearchTextBinding(ISearchText searchText);
    }

    public interface ISearchTextViewProvider
    {
        object SearchTextView { get; }
    }

    public interface IPaginationFactory
    { 
        IPagination CreatePagination(IFilteredItemCount filteredItemCount);
    }
    
    /// <summary>
    /// Page state of the listing: PageChanged and FilterChanged drive the page item reload, and
    /// ItemsPerPageChanged updates the pagination view's page size.
    /// </summary>
    public interface IPagination : IPageSettings
    {
        /// <summary>
        /// The page-size handler in the panels presenter reads this as the old page size and writes
        /// the newly chosen page size into it.
        /// </summary>
        int RequestedPage { get; set; }
        event Action PageChanged;
        event Action FilterChanged;
        event Action ItemsPerPageChanged;
    }

    public interface IPageSettings
    {
        int CurrentPage { get; set; }
        int ItemsPerPage { get; }
    }

    public interface ISearchTextFactory
    {
        ISearchText CreateSearchText(IEnumerable<string> availableProperties);
    }

    public interface ISearchText
    {
        IEnumerable<string> AvailableProperties { get; }
        string SearchText { get; set; }
        event Action SearchTextChanged;
    }

    public interface IPropertySearchFactory
    {
        IPropertySearch CreatePropertySearch(string propertyName);
    }

    public interface IPropertySearch
    {
        string PropertyName { get; }
        IEnumerable<string> MatchingValues { get; set; }
        event Action SearchChanged;
    }

    public interface IFilterFactory
    {
        IItemIndexer CreateFilter(ILocalServer localServer, IFlagSet flagSet, IPropertySearch propertySearch, ISearchText searchText, IPagination pagination);
    }

    /// <summary>
    /// Callers in this namespace assign the returned value straight to CurrentPage, so it is used
    /// as the page number holding the item.
    /// </summary>
    public interface IItemIndexer
    {
        int IndexOf(ListItem item);
    }

    public interface IItemPanels
    {
        object PanelsView { get; }
        Shared.PanelsControl GetView();
        event Action<ListItem> ItemClicked;
    }

    public interface IItemListingFactory
    {
        IItemPanels CreateItemListing(IMutableSelection selection, IServerState serverState, IPagination pagination, IPageItems pageItems, IItemIndexer itemIndexer);
    }

    public interface IItemPanelControllerFactory
    {
        IItemPanelController CreateItemPanelController(ListItem item, IMutableSelection selection);
    }

    /// <summary>
    /// Controller for one item's panel; its Content is the panel element, and the panels presenter
    /// unsubscribes from ItemActivated and disposes it when the page is rebuilt.
    /// </summary>
    public interface IItemPanelController : IDisposable
    {
        object Content { get; }
        event Action<ListItem> ItemActivated;
        void SetSelectedState(bool selected);
    }

    public interface IQueryFactory
    {
        IItemQuery CreateQuery(IFlagSet flagSet, IPropertySearch propertySearch, ISearchText searchText, IPagination pagination);
    }

    public interface IFlagSetFactory
    {
        IFlagSet CreateFlagSet(IEnumerable<Flag> flags);
    }
}
