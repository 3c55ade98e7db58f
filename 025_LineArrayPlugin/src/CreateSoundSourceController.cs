/*
 * Runs a modal dialog for choosing one sound-source item from a searchable query model. The
 * constructor queries the item named by the shared item selection's Label and builds the query
 * model around it. It then creates the search, prefilter, results and flag-filter controllers and
 * wires their views into a modal host. CollectEntries shows the dialog and returns what SelectItem
 * stored. Picking an item writes its Id back to the shared Label, records whether the loudspeaker
 * filter is active, and closes the host.
 */
using System;
using System.Linq;
using Castle.Core.Internal;
using Support;
using BRASATRA.Focus.GUI.Interfaces;
using Geometry;

namespace LineArrayPlugin
{
    internal partial class CreateSoundSourceController : IEntryCollector, IDisposable
    {
        private readonly INamedItem itemSelection;
        private readonly IServiceEighteen queryPageOfItemFactory;
        private readonly ISelectSystemDefinitionView view;
        private readonly IDataSet queryModel;
        /// <summary>
        /// This is true when the constructor caught ProjectLoadException. In that case view and the
        /// modal host are never set, so later calls must check it first, as CollectEntries does.
        /// </summary>
        private readonly bool loadFailed;
        /// <summary>
        /// Holds the last chosen item. It stays set after the host closes and is not cleared
        /// between CollectEntries calls.
        /// </summary>
        private ItemSelection selection;

        public CreateSoundSourceController(IDataSetBuilder queryModelFactory, ISelectSystemDefinitionViewFactory viewFactory, IResettable databaseErrorMessageBoxController, IAuditLogger modalHostControllerFactory, IServiceSeven searchTermBoxControllerFactory, IServiceEight itemSearchPrefilterViewControllerFactory, IServiceTen queryResultsControllerFactory, IServiceTwentyThree flagFilterViewFactory, IServiceEleven flagFilterControllerFactory, IQueryObjectFactory standardQueryObjectFactory, INamedItem createSoundSourceItemSelection, IRowFactory scrollItemSelectionControllerFactory, IServiceEighteen queryPageOfItemFactory)
        {
            Guard.NotNull((object)queryModelFactory, "queryModelFactory");
            Guard.NotNull((object)viewFactory, "viewFactory");
            Guard.NotNull((object)databaseErrorMessageBoxController, "databaseErrorMessageBoxController");
            Guard.NotNull((object)modalHostControllerFactory, "modalHostControllerFactory");
            Guard.NotNull((object)searchTermBoxControllerFactory, "searchTermBoxControllerFactory");
            Guard.NotNull((object)itemSearchPrefilterViewControllerFactory, "itemSearchPrefilterViewControllerFactory");
            Guard.NotNull((object)queryResultsControllerFactory, "queryResultsControllerFactory");
            Guard.NotNull((object)flagFilterViewFactory, "flagFilterViewFactory");
            Guard.NotNull((object)flagFilterControllerFactory, "flagFilterControllerFactory");
            Guard.NotNull((object)standardQueryObjectFactory, "standardQueryObjectFactory");
            Guard.NotNull((object)createSoundSourceItemSelection, "createSoundSourceItemSelection");
            Guard.NotNull((object)scrollItemSelectionControllerFactory, "scrollItemSelectionControllerFactory");
            Guard.NotNull((object)queryPageOfItemFactory, "queryPageOfItemFactory");
            itemSelection = createSoundSourceItemSelection;
            this.queryPageOfItemFactory = queryPageOfItemFactory;
            ISearchTermBoxController searchTermBox;
            IPrefilterController prefilter;
            IQueryResultsController queryResults;
            IFlagFilterController flagFilter;
            try
            {
                // The Label doubles as the query key, so the item chosen in an earlier dialog (see
                // SelectItem) becomes the starting item here.
                ProjectFile selectedItem = ((TypedQuery<ProjectFile>)standardQueryObjectFactory.CreateQuery(itemSelection.Label)).Execute();
                queryModel = queryModelFactory.Build(false, null, selectedItem);
                searchTermBox = searchTermBoxControllerFactory.Create(queryModel.Ranges);
                prefilter = itemSearchPrefilterViewControllerFactory.Create(queryModel.Columns, queryModel.Cells, queryModel.Flags);
                // CreatePageQuery runs twice in the constructor, here and for the scroll
                // controller, which gives two separate PageQuery objects over the same model
                // parts.
                queryResults = queryResultsControllerFactory.Create(queryModel.Rows, queryModel.Flags, queryModel.Notes, queryModel.Groups, CreatePageQuery());
                var loudspeakerFilter = new ItemFilterOption("soundSourceType", "Loudspeaker");
                var noExternalsFilter = new ItemFilterOption("hasExternals", "false");
                var subArraysFilter = new ItemFilterOption("enableForSubArrays", "true");
                // SelectItem later checks whether the loudspeaker option is still among the active
                // filters.
                ItemFilterOption[] filterOptions = new[] { loudspeakerFilter, noExternalsFilter, subArraysFilter };
                flagFilter = flagFilterControllerFactory.Create(filterOptions, queryModel.Columns, flagFilterViewFactory.CreateView());
            }
            catch (ProjectLoadException exception)
            {
                // Only exceptions from the loading steps above are caught; anything thrown after
                // the try block leaves the constructor.
                System.Console.WriteLine(exception.Message);
                databaseErrorMessageBoxController.ShowMessage();
                loadFailed = true;
                // Returning here leaves view and the modal host unset. queryModel may already be
                // built, which is why Dispose checks it for null.
                return;
            }
            view = viewFactory.CreateView();
            modalHost = modalHostControllerFactory.CreateModalHost(new ModalHostSettings(BRASATRA.Focus.Strings.SelectSoundSourceTitle, view.View, "CreateSoundSource", false));
            modalHost.Closing += CloseHost;
            view.ShowSearchTermFilterView(searchTermBox.View);
            view.ShowPrefilterView(prefilter.View);
            view.ShowQueryResultView(queryResults.View);
            view.ShowFlagFilterView(flagFilter.View);
            scrollItemSelectionControllerFactory.CreateRow(queryModel.Groups, queryModel.Notes, (ItemSelector)queryModel.Rows, CreatePageQuery(), queryResults.GetItemView());
            queryResults.ItemActivated += SelectItem;
            queryModel.Rows.SelectionChanged += UpdateUseSelectedItems;
            view.UseSelectedItems += UseSelectedItem;
            view.CancelSelection += CloseHost;
            // Sets the initial enabled state of the use-selected button before any
            // SelectionChanged arrives.
            UpdateUseSelectedItems();
        }

        public OptionalValue<IEntry> CollectEntries()
        {
            if (loadFailed)
            {
                // After a failed load, null is returned without showing the dialog.
                return null;
            }
            modalHost.ShowModal();
            // Once ShowModal returns, this is whatever SelectItem last stored, or null if no item
            // was ever chosen.
            return selection;
        }

        public void Dispose()
        {
            if (queryModel != null)
            {
                queryModel.Dispose();
            }
        }

        private PageQuery CreatePageQuery()
        {
            return queryPageOfItemFactory.Create(queryModel.Header, queryModel.Columns, queryModel.Cells, queryModel.Ranges, queryModel.Notes);
        }

        private void SelectItem(ProjectFile item)
        {
            itemSelection.Label = item.Id;
            // Contains compares a fresh option by ItemFilterOption's Equals, so the flag is true
            // while the loudspeaker filter is active. ItemSelection.IsValid carries the flag on to
            // SystemDefinitionLoader.
            bool isLoudspeaker = queryModel.Columns.ActiveFilters.Contains(new ItemFilterOption("soundSourceType", "Loudspeaker"));
            selection = new ItemSelection(item, isLoudspeaker);
            CloseHost();
        }

        private void UseSelectedItem()
        {
            // First throws on an empty selection. The button that triggers this is enabled only
            // while the selection is non-empty (see UpdateUseSelectedItems).
            ProjectFile item = ((ItemSelector)queryModel.Rows).SelectedItems.First();
            SelectItem(item);
        }

        private void UpdateUseSelectedItems()
        {
            view.EnableUseSelectedItems(!((ItemSelector)queryModel.Rows).SelectedItems.IsNullOrEmpty());
        }

        private void CloseHost()
        {
            modalHost.Hide();
            // Clearing the row selection on close means the next showing starts with no rows
            // selected.
            queryModel.Rows.ClearSelection();
        }
    }
}
