/*
 * Holds the dependencies of sound-source search and builds a new SoundSourceSearchController from
 * them on each GetApplier call. Every caller therefore gets its own controller over the same
 * shared services. The class builds no query model itself; the query model builder is handed on to
 * the controller. Nothing is null-checked here.
 */
using Geometry;
using Support;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal partial class SoundSourceQueryModelFactory : IApplierProvider
    {
        private readonly ISoundSourceSearchViewFactory viewFactory;
        private readonly IVisibilityHandler visibilityHandler;
        private readonly IResettable databaseErrorMessageBoxController;
        private readonly IServiceSeven searchTermBoxControllerFactory;
        private readonly IServiceEight itemSearchPrefilterViewControllerFactory;
        private readonly IServiceTen queryResultsControllerFactory;
        private readonly IServiceTwentyThree flagFilterViewFactory;
        private readonly IServiceEleven flagFilterControllerFactory;
        private readonly IRefreshable refreshable;
        private readonly ITryParser tryParser;
        private readonly ITryLookup tryLookup;
        private readonly IRowFactory scrollItemSelectionControllerFactory;
        private readonly IServiceEighteen queryPageOfItemFactory;
        private readonly IDataSetBuilder queryModelFactory;

        /// <summary>
        /// Only stores the arguments; no controller exists until GetApplier runs.
        /// </summary>
        public SoundSourceQueryModelFactory(IDataSetBuilder queryModelFactory, ISoundSourceSearchViewFactory viewFactory, IVisibilityHandler visibilityHandler, IResettable databaseErrorMessageBoxController, IAuditLogger modalHostControllerFactory, IServiceSeven searchTermBoxControllerFactory, IServiceEight itemSearchPrefilterViewControllerFactory, IServiceTen queryResultsControllerFactory, IServiceTwentyThree flagFilterViewFactory, IServiceEleven flagFilterControllerFactory, IRefreshable refreshable, ITryParser tryParser, ITryLookup tryLookup, IRowFactory scrollItemSelectionControllerFactory, IServiceEighteen queryPageOfItemFactory)
        {
            this.queryModelFactory = queryModelFactory;
            this.viewFactory = viewFactory;
            this.visibilityHandler = visibilityHandler;
            this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
            this.modalHostControllerFactory = modalHostControllerFactory;
            this.searchTermBoxControllerFactory = searchTermBoxControllerFactory;
            this.itemSearchPrefilterViewControllerFactory = itemSearchPrefilterViewControllerFactory;
            this.queryResultsControllerFactory = queryResultsControllerFactory;
            this.flagFilterViewFactory = flagFilterViewFactory;
            this.flagFilterControllerFactory = flagFilterControllerFactory;
            this.refreshable = refreshable;
            this.tryParser = tryParser;
            this.tryLookup = tryLookup;
            this.scrollItemSelectionControllerFactory = scrollItemSelectionControllerFactory;
            this.queryPageOfItemFactory = queryPageOfItemFactory;
        }

        public IApplier GetApplier()
        {
            // The argument order differs from this class's constructor. refreshable comes before
            // modalHostControllerFactory, and tryParser and tryLookup come after
            // flagFilterControllerFactory. A new dependency must go where the controller's
            // constructor expects it, not where it sits in this class.
            return new SoundSourceSearchController(queryModelFactory, viewFactory, visibilityHandler, databaseErrorMessageBoxController, refreshable, modalHostControllerFactory, searchTermBoxControllerFactory, itemSearchPrefilterViewControllerFactory, queryResultsControllerFactory, flagFilterViewFactory, flagFilterControllerFactory, tryParser, tryLookup, scrollItemSelectionControllerFactory, queryPageOfItemFactory);
        }
    }
}
