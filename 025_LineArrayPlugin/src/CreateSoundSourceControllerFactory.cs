/*
 * Holds every dependency a sound-source selection dialog needs and builds a fresh
 * CreateSoundSourceController from them on each CreateFormatter call. All controllers it creates
 * receive the same instances, including one shared item selection, so state kept in those objects
 * carries from one dialog to the next. Nothing is checked here; null dependencies surface only
 * when the controller's constructor guards them.
 */
using Geometry;
using Support;

namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal partial class CreateSoundSourceControllerFactory : IEntryFormatter
    {
        private readonly IDataSetBuilder queryModelFactory;
        private readonly ISelectSystemDefinitionViewFactory viewFactory;
        private readonly IResettable databaseErrorMessageBoxController;
        private readonly IServiceSeven searchTermBoxControllerFactory;
        private readonly IServiceEight itemSearchPrefilterViewControllerFactory;
        private readonly IServiceTen queryResultsControllerFactory;
        private readonly IServiceTwentyThree flagFilterViewFactory;
        private readonly IServiceEleven flagFilterControllerFactory;
        private readonly IQueryObjectFactory standardQueryObjectFactory;
        /// <summary>
        /// Every controller made here shares this object. SelectItem writes the chosen item's Id to
        /// its Label, and the next controller's constructor queries by that Label, so each new
        /// dialog starts from the last choice.
        /// </summary>
        private readonly INamedItem createSoundSourceItemSelection;
        private readonly IRowFactory scrollItemSelectionControllerFactory;
        private readonly IServiceEighteen queryPageOfItemFactory;

        /// <summary>
        /// Only stores the arguments; no query or view exists until CreateFormatter runs.
        /// </summary>
        public CreateSoundSourceControllerFactory(IDataSetBuilder queryModelFactory, ISelectSystemDefinitionViewFactory viewFactory, IResettable databaseErrorMessageBoxController, IAuditLogger modalHostControllerFactory, IServiceSeven searchTermBoxControllerFactory, IServiceEight itemSearchPrefilterViewControllerFactory, IServiceTen queryResultsControllerFactory, IServiceTwentyThree flagFilterViewFactory, IServiceEleven flagFilterControllerFactory, IQueryObjectFactory standardQueryObjectFactory, INamedItem createSoundSourceItemSelection, IRowFactory scrollItemSelectionControllerFactory, IServiceEighteen queryPageOfItemFactory)
        {
            this.queryModelFactory = queryModelFactory;
            this.viewFactory = viewFactory;
            this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
            this.modalHostControllerFactory = modalHostControllerFactory;
            this.searchTermBoxControllerFactory = searchTermBoxControllerFactory;
            this.itemSearchPrefilterViewControllerFactory = itemSearchPrefilterViewControllerFactory;
            this.queryResultsControllerFactory = queryResultsControllerFactory;
            this.flagFilterViewFactory = flagFilterViewFactory;
            this.flagFilterControllerFactory = flagFilterControllerFactory;
            this.standardQueryObjectFactory = standardQueryObjectFactory;
            this.createSoundSourceItemSelection = createSoundSourceItemSelection;
            this.scrollItemSelectionControllerFactory = scrollItemSelectionControllerFactory;
            this.queryPageOfItemFactory = queryPageOfItemFactory;
        }

        /// <summary>
        /// Each call builds a new query model and modal host, because the controller's constructor
        /// does that work. If the project fails to load there, the returned controller's
        /// CollectEntries returns null. Dispose on the returned controller releases its query
        /// model, and this factory keeps no reference to it.
        /// </summary>
        public CreateSoundSourceController CreateFormatter()
        {
            return new CreateSoundSourceController(queryModelFactory, viewFactory, databaseErrorMessageBoxController, modalHostControllerFactory, searchTermBoxControllerFactory, itemSearchPrefilterViewControllerFactory, queryResultsControllerFactory, flagFilterViewFactory, flagFilterControllerFactory, standardQueryObjectFactory, createSoundSourceItemSelection, scrollItemSelectionControllerFactory, queryPageOfItemFactory);
        }
    }
}
