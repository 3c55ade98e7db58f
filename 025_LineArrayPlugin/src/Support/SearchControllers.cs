/*
 * Builds the controllers for the four parts of a search dialog. Each controller is a thin wrapper
 * that hands out one view taken from a listing binding. Each factory asks its injected factory for
 * the binding made from the filter, selection or paging state it is given, then wraps the result.
 * The second Create-style method on each factory only calls the first. Only the result list adds
 * behaviour: it turns clicks on item panels into ItemActivated and then ItemChosen, and its scroll
 * control turns the Up and Down keys into previous and next requests. ServiceTwentyThreeImpl
 * supplies the flag filter's check box model, a new labelled one on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Listing;
using LineArrayPlugin;

// The parts of the sound-source search dialogs (CreateSoundSourceController,
// SoundSourceSearchController): the search box, the prefilter (flags and manufacturers), the
// result list and the flag filter, each built on the listing bindings of App.Listing.
namespace Support
{
    /// <summary>The search box of a search dialog (also named ISearchTermBoxController).</summary>
    internal interface SearchTermBoxController
    {
        /// <summary>
        /// Typed as object, so each implementation returns whatever its binding supplies and the
        /// dialog places it as it is.
        /// </summary>
        object View { get; }
    }

    /// <summary>
    /// Adds no members, so every search box controller serves wherever either interface is asked
    /// for.
    /// </summary>
    internal interface ISearchTermBoxController : SearchTermBoxController
    {
    }

    /// <summary>The flag and manufacturer prefilter of a search dialog (also named IPrefilterController).</summary>
    internal interface PrefilterViewController
    {
        object View { get; }
    }

    internal interface IPrefilterController : PrefilterViewController
    {
    }

    /// <summary>
    /// The result list of a search dialog; an item clicked in it is reported as ItemActivated
    /// and ItemChosen.
    /// </summary>
    internal interface QueryResultsController
    {
        object View { get; }

        /// <summary>
        /// In QueryResults all three return one and the same scroll control, made once in the
        /// constructor; the three names differ only for callers.
        /// </summary>
        sui.ScrollSelectionControl GetItemView();

        sui.ScrollSelectionControl GetScrollTarget();

        sui.ScrollSelectionControl CreateScrollTarget();

        /// <summary>
        /// Raised before ItemChosen on each click, and only for items that are ProjectFile.
        /// </summary>
        event Action<ProjectFile> ItemActivated;

        event Action<ProjectFile> ItemChosen;
    }

    internal interface IQueryResultsController : QueryResultsController
    {
    }

    /// <summary>The check box that applies a fixed set of flags to a search (also named IFlagFilterController).</summary>
    internal interface FlagFilterController
    {
        object View { get; }
    }

    internal interface IFlagFilterController : FlagFilterController
    {
    }

    /// <summary>
    /// In ServiceSevenImpl both methods give the same result, a new search box over a new binding.
    /// </summary>
    internal interface IServiceSeven
    {
        ISearchTermBoxController Create(SearchTermBoxFilter searchText);

        ISearchTermBoxController CreateSearchTermBox(SearchTermBoxFilter searchText);
    }

    /// <summary>
    /// The manufacturer filter and server state go in with the flags, so one prefilter covers both
    /// kinds of filtering.
    /// </summary>
    internal interface IServiceEight
    {
        IPrefilterController Create(FlagFilter flags, ManufacturerFilter manufacturers, LocalServerState serverState);

        IPrefilterController CreateManufacturerFilter(FlagFilter flags, ManufacturerFilter manufacturers, LocalServerState serverState);
    }

    /// <summary>
    /// Both methods hand all five listing pieces on unchanged; CreateQueryResult only calls Create.
    /// </summary>
    internal interface IServiceTen
    {
        IQueryResultsController Create(Selection selection, LocalServerState serverState, Pagination pagination, ItemsOnPageState pageItems, PageQuery indexer);

        IQueryResultsController CreateQueryResult(Selection selection, LocalServerState serverState, Pagination pagination, ItemsOnPageState pageItems, PageQuery indexer);
    }

    /// <summary>
    /// The options arrive as ItemFilterOption values and are turned into flags before the match
    /// state is made.
    /// </summary>
    internal interface IServiceEleven
    {
        IFlagFilterController Create(IEnumerable<ItemFilterOption> options, FlagFilter flags, Shared.ItemFilterModel view);
    }

    internal class SearchTermBox : ISearchTermBoxController
    {
        /// <summary>
        /// The binding that owns the search text view; this controller only exposes that view.
        /// </summary>
        private readonly ISearchTextViewProvider binding;

        public SearchTermBox(ISearchTextViewProvider binding)
        {
            this.binding = binding;
        }

        /// <summary>
        /// Read from the binding on every access, so it always gives what the binding holds at that
        /// moment.
        /// </summary>
        public object View => binding.SearchTextView;
    }

    internal class Prefilter : IPrefilterController
    {
        private readonly IFlagsViewModel flags;

        public Prefilter(IFlagsViewModel flags)
        {
            this.flags = flags;
        }

        public object View => flags.FlagsView;
    }

    internal class QueryResults : IQueryResultsController
    {
        /// <summary>
        /// The item listing binding; its view is shown as the result list and is also where the
        /// scroll control listens for keys.
        /// </summary>
        private readonly IItemPanels panels;
        private readonly ResultsScrollControl scrollControl;

        public QueryResults(IItemPanels panels)
        {
            this.panels = panels;
            // Made once per controller, so every scroll-target getter returns this same object;
            // its constructor hooks key handlers on the panels view.
            scrollControl = new ResultsScrollControl(panels.PanelsView);
            // Clicks reach the two public events only through OnItemClicked.
            panels.ItemClicked += OnItemClicked;
        }

        public object View => panels.PanelsView;

        public event Action<ProjectFile> ItemActivated;

        public event Action<ProjectFile> ItemChosen;

        public sui.ScrollSelectionControl GetItemView()
        {
            return scrollControl;
        }

        public sui.ScrollSelectionControl GetScrollTarget()
        {
            return GetItemView();
        }

        public sui.ScrollSelectionControl CreateScrollTarget()
        {
            return GetItemView();
        }

        /// <summary>
        /// Clicks on items that are not ProjectFile are dropped without raising anything. Otherwise
        /// ItemActivated handlers run before ItemChosen handlers, and each event is skipped when it
        /// has no subscribers.
        /// </summary>
        private void OnItemClicked(ListItem item)
        {
            var file = item as ProjectFile;
            if (file == null)
                return;
            ItemActivated?.Invoke(file);
            ItemChosen?.Invoke(file);
        }
    }

    /// <summary>
    /// The result list's item stepping: the Up and Down keys in the list ask for the previous and
    /// the next item (the rows per page are fixed by the listing, so RowsPerPageChanged is never
    /// raised).
    /// </summary>
    internal class ResultsScrollControl : sui.ScrollSelectionControl
    {
        /// <summary>
        /// If the view is not a WinForms Control nothing is hooked and the two request events never
        /// fire. Otherwise the view itself and each child added after this point get the key
        /// handler; children already present at construction are not hooked.
        /// </summary>
        public ResultsScrollControl(object view)
        {
            var control = view as System.Windows.Forms.Control;
            if (control != null)
            {
                control.KeyDown += OnKeyDown;
                // A later-added child gets the same handler, so keys pressed while a row has focus
                // still reach OnKeyDown.
                control.ControlAdded += (sender, e) => e.Control.KeyDown += OnKeyDown;
            }
        }

        public event Action<int> RowsPerPageChanged;

        public event Action PreviousRequested;

        public event Action NextRequested;

        /// <summary>
        /// Up asks for the previous item and Down for the next. Setting Handled marks the key as
        /// dealt with, and other keys pass through untouched.
        /// </summary>
        private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                PreviousRequested?.Invoke();
                e.Handled = true;
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                NextRequested?.Invoke();
                e.Handled = true;
            }
        }
    }

    internal class FlagFilterCheck : IFlagFilterController
    {
        private readonly IFlagMatchState state;
        private readonly Shared.ItemFilterModel view;

        public FlagFilterCheck(IFlagMatchState state, Shared.ItemFilterModel view)
        {
            this.state = state;
            this.view = view;
        }

        /// <summary>
        /// Comes straight from the filter model, the same object the factory also gave to the match
        /// state.
        /// </summary>
        public object View => view.View;
    }

    internal class ServiceSevenImpl : IServiceSeven
    {
        private readonly sui.IServiceNineteen binderFactory;

        public ServiceSevenImpl(sui.IServiceNineteen binderFactory)
        {
            this.binderFactory = binderFactory;
        }

        public ISearchTermBoxController Create(SearchTermBoxFilter searchText)
        {
            // Every call makes a new binding and a new controller; nothing is cached between
            // dialogs.
            return new SearchTermBox(binderFactory.CreateSearchTextBinding(searchText));
        }

        public ISearchTermBoxController CreateSearchTermBox(SearchTermBoxFilter searchText)
        {
            return Create(searchText);
        }
    }

    internal class ServiceEightImpl : IServiceEight
    {
        private readonly sui.IServiceTwenty flagsFactory;

        public ServiceEightImpl(sui.IServiceTwenty flagsFactory)
        {
            this.flagsFactory = flagsFactory;
        }

        public IPrefilterController Create(FlagFilter flags, ManufacturerFilter manufacturers, LocalServerState serverState)
        {
            // The flags view model gets all three inputs, and its FlagsView becomes the
            // prefilter's view.
            return new Prefilter(flagsFactory.CreateFlagsViewModel(flags, manufacturers, serverState));
        }

        public IPrefilterController CreateManufacturerFilter(FlagFilter flags, ManufacturerFilter manufacturers, LocalServerState serverState)
        {
            return Create(flags, manufacturers, serverState);
        }
    }

    internal class ServiceTenImpl : IServiceTen
    {
        private readonly sui.IServiceTwentyTwo listingFactory;

        public ServiceTenImpl(sui.IServiceTwentyTwo listingFactory)
        {
            this.listingFactory = listingFactory;
        }

        public IQueryResultsController Create(Selection selection, LocalServerState serverState, Pagination pagination, ItemsOnPageState pageItems, PageQuery indexer)
        {
            // Selection, server state, paging, page items and the page query all go to one item
            // listing, which QueryResults then wraps.
            return new QueryResults(listingFactory.CreateItemListing(selection, serverState, pagination, pageItems, indexer));
        }

        public IQueryResultsController CreateQueryResult(Selection selection, LocalServerState serverState, Pagination pagination, ItemsOnPageState pageItems, PageQuery indexer)
        {
            return Create(selection, serverState, pagination, pageItems, indexer);
        }
    }

    internal class ServiceElevenImpl : IServiceEleven
    {
        private readonly sui.IServiceTwentyOne filterFactory;

        public ServiceElevenImpl(sui.IServiceTwentyOne filterFactory)
        {
            this.filterFactory = filterFactory;
        }

        public IFlagFilterController Create(IEnumerable<ItemFilterOption> options, FlagFilter flags, Shared.ItemFilterModel view)
        {
            // The options are converted to Flag values and copied into a list first, so the match
            // state gets a fixed list rather than a lazy sequence. The same view model goes to the
            // match state and to the controller, so the check box shown is the one the state was
            // built with.
            var state = filterFactory.CreateMatchState(options.Select(option => (Flag)option).ToList(), flags, view);
            return new FlagFilterCheck(state, view);
        }
    }
}

namespace Geometry
{
    /// <summary>Makes the check box of a search dialog's flag filter.</summary>
    internal interface IServiceTwentyThree
    {
        Shared.ItemFilterModel Create();

        /// <summary>
        /// In ServiceTwentyThreeImpl this only calls Create.
        /// </summary>
        Shared.ItemFilterModel CreateView();
    }
}

namespace ReportFactoryBase
{
    /// <summary>
    /// Makes a new check box for each flag filter (the filter that keeps the search to the
    /// systems the selected source can take).
    /// </summary>
    internal class ServiceTwentyThreeImpl : Geometry.IServiceTwentyThree
    {
        /// <summary>
        /// The text of the check box; every model made here carries it.
        /// </summary>
        private const string Label = "Compatible systems only";

        public Shared.ItemFilterModel Create()
        {
            // A new model on each call, so each dialog's filter gets its own check box instead of
            // sharing one control.
            return new Shared.ItemFilterModel(Label);
        }

        public Shared.ItemFilterModel CreateView()
        {
            return Create();
        }
    }
}
