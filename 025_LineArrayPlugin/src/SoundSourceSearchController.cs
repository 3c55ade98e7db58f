/*
 * Runs a modal dialog for picking a new sound source from a database-backed query. The constructor
 * builds the query model and the controllers for search terms, prefilter, results and flag filter.
 * When the selected source is a linear sub array, it first adds three fixed column filters. A
 * ProjectLoadException during that setup shows a database error, sets loadFailed and stops
 * construction, and Apply then does nothing. Otherwise Apply shows the modal host. Choosing an
 * item, or pressing use with exactly one row selected, applies the change, syncs the panel logo
 * and closes the dialog.
 */
using BRASATRA.Focus.GUI.Interfaces;
using System;
using System.Linq;
using Castle.Core.Internal;
using Support;
using Geometry;

namespace LineArrayPlugin
{
  partial class SoundSourceSearchController : IApplier, IDisposable
  {
    private readonly IChangeSystemView changeSystemView;
    private readonly IVisibilityHandler changeSelectedSoundSource;
    private readonly IResettable databaseErrorMessage;
    private readonly IRefreshable panelLogoUpdater;
    private readonly IServiceEighteen pageQueryFactory;
    private readonly bool loadFailed;
    private readonly IDataSet queryModel;
    /// <summary>
    /// Limits results to loudspeakers without externals that are enabled for sub arrays. These are
    /// added to Columns only for a sub-array selection, but are always passed to the flag filter
    /// controller.
    /// </summary>
    private readonly ItemFilterOption[] subArrayFilters = new ItemFilterOption[]
    {
      new ItemFilterOption("soundSourceType", "Loudspeaker"),
      new ItemFilterOption("hasExternals", "false"),
      new ItemFilterOption("enableForSubArrays", "true"),
    };

    public SoundSourceSearchController(IDataSetBuilder queryModelFactory, IChangeSystemViewFactory changeSystemViewFactory, IVisibilityHandler changeSelectedSoundSourceTo, IResettable databaseErrorMessageBoxController, IRefreshable updatePanelLogoToSelectedSoundSource,
      IAuditLogger modalHostControllerFactory, IServiceSeven searchTermBoxControllerFactory, IServiceEight itemSearchPrefilterViewControllerFactory, IServiceTen queryResultsControllerFactory, IServiceTwentyThree flagFilterViewFactory, IServiceEleven flagFilterControllerFactory,
      ITryParser getSelectedSoundSource, ITryLookup soundSourceIsLinearSubArray, IRowFactory scrollItemSelectionControllerFactory, IServiceEighteen queryPageOfItemFactory)
    {
      Guard.NotNull(queryModelFactory, "queryModelFactory");
      Guard.NotNull(changeSystemViewFactory, "changeSystemViewFactory");
      Guard.NotNull(changeSelectedSoundSourceTo, "changeSelectedSoundSourceTo");
      Guard.NotNull(databaseErrorMessageBoxController, "databaseErrorMessageBoxController");
      Guard.NotNull(updatePanelLogoToSelectedSoundSource, "updatePanelLogoToSelectedSoundSource");
      Guard.NotNull(modalHostControllerFactory, "modalHostControllerFactory");
      Guard.NotNull(searchTermBoxControllerFactory, "searchTermBoxControllerFactory");
      Guard.NotNull(itemSearchPrefilterViewControllerFactory, "itemSearchPrefilterViewControllerFactory");
      Guard.NotNull(queryResultsControllerFactory, "queryResultsControllerFactory");
      Guard.NotNull(flagFilterViewFactory, "flagFilterViewFactory");
      Guard.NotNull(flagFilterControllerFactory, "flagFilterControllerFactory");
      Guard.NotNull(getSelectedSoundSource, "getSelectedSoundSource");
      Guard.NotNull(soundSourceIsLinearSubArray, "soundSourceIsLinearSubArray");
      Guard.NotNull(scrollItemSelectionControllerFactory, "scrollItemSelectionControllerFactory");
      Guard.NotNull(queryPageOfItemFactory, "queryPageOfItemFactory");
      panelLogoUpdater = updatePanelLogoToSelectedSoundSource;
      pageQueryFactory = queryPageOfItemFactory;

      SearchTermBoxController searchTermBox;
      PrefilterViewController prefilter;
      QueryResultsController queryResults;
      FlagFilterController flagFilter;
      try
      {
        // queryModel must be assigned first, because CreatePageQuery and ApplySubArrayFilters both
        // read it. The plain Exception for "no selection" is not caught here and leaves the
        // constructor.
        queryModel = queryModelFactory.Build(false, null, null);
        searchTermBox = searchTermBoxControllerFactory.Create(queryModel.Ranges);
        prefilter = itemSearchPrefilterViewControllerFactory.Create(queryModel.Columns, queryModel.Cells, queryModel.Flags);
        queryResults = queryResultsControllerFactory.Create(queryModel.Rows, queryModel.Flags, queryModel.Notes, queryModel.Groups, CreatePageQuery());
        ApplySubArrayFilters(getSelectedSoundSource, soundSourceIsLinearSubArray);
        flagFilter = flagFilterControllerFactory.Create(subArrayFilters, queryModel.Columns, flagFilterViewFactory.Create());
      }
      catch (ProjectLoadException)
      {
        // The early return leaves the view, modal host and handlers unset. Apply checks loadFailed
        // before touching any of them.
        databaseErrorMessageBoxController.ShowMessage();
        loadFailed = true;
        return;
      }

      // This runs only after the whole query setup succeeded.
      changeSystemView = changeSystemViewFactory.Create();

      changeSelectedSoundSource = changeSelectedSoundSourceTo;
      databaseErrorMessage = databaseErrorMessageBoxController;
      modalHost = modalHostControllerFactory.CreateModalHost(new ModalHostOptions(BRASATRA.Focus.Strings.sega,
        changeSystemView.View, "ChangeSystem", false));
      changeSystemView.ShowSearchTermFilterView(searchTermBox.View);
      changeSystemView.ShowPrefilterView(prefilter.View);
      changeSystemView.ShowQueryResultView(queryResults.View);
      changeSystemView.ShowFlagFilterView(flagFilter.View);
      // Builds a second PageQuery, separate from the one given to the results controller. The
      // casts require Rows to be an ItemSelector, or they throw InvalidCastException.
      scrollItemSelectionControllerFactory.CreateRow(queryModel.Groups, queryModel.Notes, (ItemSelector)queryModel.Rows, CreatePageQuery(), queryResults.GetScrollTarget());
      queryResults.ItemChosen += OnItemChosen;
      changeSystemView.UseSelectedItems += OnUseSelectedItems;
      // Cancel and the host's Closed event both lead to CloseDialog.
      changeSystemView.CancelSelection += CloseDialog;
      queryModel.Rows.SelectionChanged += OnSelectionChanged;
      modalHost.Closed += CloseDialog;
    }

    public void Apply()
    {
      if (loadFailed)
      {
        return;
      }
      modalHost.Show();
    }

    public void Dispose()
    {
      // The null check covers a Build call that threw before queryModel was assigned.
      queryModel?.Dispose();
    }

    private PageQuery CreatePageQuery()
    {
      return pageQueryFactory.Create(queryModel.Header, queryModel.Columns, queryModel.Cells,queryModel.Ranges,queryModel.Notes);
    }

    /// <summary>
    /// Throws if nothing is selected. For a source that is not a sub array, it returns without
    /// adding filters.
    /// </summary>
    private void ApplySubArrayFilters(ITryParser getSelectedSoundSource, ITryLookup soundSourceIsLinearSubArray)
    {
      ISectionItem selected;
      if (!getSelectedSoundSource.TryFindSelected(out selected))
      {
        throw new Exception("No soundsource selected.");
      }
      if (!soundSourceIsLinearSubArray.IsBoxElement(selected))
      {
        return;
      }
      foreach (var r in subArrayFilters)
      {
        queryModel.Columns.AddFilter(r);
      }
    }

    private void OnItemChosen(ProjectFile item)
    {
      ChangeSoundSource(item, IsLoudspeakerFilterActive());
    }

    private void OnUseSelectedItems()
    {
      // Single throws unless exactly one item is selected. OnSelectionChanged enables this action
      // only in that case.
      ChangeSoundSource(((ItemSelector)queryModel.Rows).SelectedItems.Single(), IsLoudspeakerFilterActive());
    }

    private bool IsLoudspeakerFilterActive()
    {
      // True when Columns contains an option equal to soundSourceType/Loudspeaker, such as the one
      // ApplySubArrayFilters adds for sub arrays.
      return queryModel.Columns.Filters.Contains(new ItemFilterOption("soundSourceType", "Loudspeaker"));
    }

    private void ChangeSoundSource(ProjectFile item, bool isLoudspeaker)
    {
      // A load error only shows the message. The logo is still synced and the dialog still closed.
      TryApplyChange(item, isLoudspeaker);
      UpdateLogo();
      CloseDialog();
    }

    private void TryApplyChange(ProjectFile item, bool isLoudspeaker)
    {
      try
      {
        changeSelectedSoundSource.ApplyChange(item,isLoudspeaker);
      }
      catch (ProjectLoadException)
      {
        databaseErrorMessage.ShowMessage();
      }
    }

    private void UpdateLogo()
    {
      panelLogoUpdater.SyncLogo();
    }

    private void OnSelectionChanged()
    {
      // The use button is enabled only while exactly one row is selected; null counts as empty.
      var selectedItems = ((ItemSelector)queryModel.Rows).SelectedItems;
      changeSystemView.EnableUseSelectedItems(!selectedItems.IsNullOrEmpty() && selectedItems.Count() == 1);
    }

    private void CloseDialog()
    {
      // Clearing the selection means the next showing starts with the use button state recomputed
      // from an empty selection.
      modalHost.Close();
      queryModel.Rows.ClearSelection();
    }
  }
}
