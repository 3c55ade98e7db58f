/*
 * Assembles a complete data set over the local database service from injected factories. Build
 * creates the filters, pagination and page state. It then creates a combined filter state and a
 * page query, both given the same filter and pagination instances, and wires everything to one
 * changes manager. The returned session owns that manager, while the filter state, page query and
 * item info stay reachable only through it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Support;

namespace LineArrayPlugin
{
    [Export]
    internal class LocalServerSessionFactory : IDataSetBuilder
    {
        private readonly DatabaseService localServer;
        private readonly IServiceOne selectionFactory;
        private readonly ISupplier flagFilterSupplier;
        private readonly FlagFilterFactory searchTermBoxFilterFactory;
        private readonly IServiceThree manufacturerFilterFactory;
        private readonly IServiceFive paginationFactory;
        private readonly IServiceSix localServerStateFactory;
        private readonly IServiceTwelve itemInfoFactory;
        private readonly IServiceThirteen itemsOnPageFactory;
        private readonly CombinedFilterFactory combinedFilterFactory;
        private readonly IServiceEighteen pageQueryFactory;
        private readonly IServiceFifteen serviceFifteen;
        private readonly IServiceSixteen serviceSixteen;
        private readonly IServiceSeventeen changesManagerFactory;
        /// <summary>
        /// These are the fields searched by the search-term filter; the manufacturer filter uses
        /// "Creator" on its own.
        /// </summary>
        private readonly string[] searchFields = new string[] { "Name", "Version", "Creator", "Description", "Tags" };

        public LocalServerSessionFactory(DatabaseService localServer, IServiceOne selectionFactory, ISupplier flagFilterSupplier, FlagFilterFactory searchTermBoxFilterFactory, IServiceThree manufacturerFilterFactory, IServiceFive paginationFactory, IServiceSix localServerStateFactory, IServiceTwelve itemInfoFactory, IServiceThirteen itemsOnPageFactory, CombinedFilterFactory combinedFilterFactory, IServiceEighteen pageQueryFactory, IServiceFifteen serviceFifteen, IServiceSixteen serviceSixteen, IServiceSeventeen changesManagerFactory)
        {
            this.localServer = localServer;
            this.selectionFactory = selectionFactory;
            this.flagFilterSupplier = flagFilterSupplier;
            this.searchTermBoxFilterFactory = searchTermBoxFilterFactory;
            this.manufacturerFilterFactory = manufacturerFilterFactory;
            this.paginationFactory = paginationFactory;
            this.localServerStateFactory = localServerStateFactory;
            this.itemInfoFactory = itemInfoFactory;
            this.itemsOnPageFactory = itemsOnPageFactory;
            this.combinedFilterFactory = combinedFilterFactory;
            this.pageQueryFactory = pageQueryFactory;
            this.serviceFifteen = serviceFifteen;
            this.serviceSixteen = serviceSixteen;
            this.changesManagerFactory = changesManagerFactory;
        }

        /// <summary>
        /// Null filter options mean none. Each given option is added to the newly supplied flag
        /// filter, so duplicates behave however FlagFilter.Add treats them.
        /// </summary>
        public IDataSet Build(bool multiSelection, IEnumerable<ItemFilterOption> filterOptions = null, ProjectFile projectFile = null)
        {
            if (filterOptions == null)
            {
                filterOptions = new ItemFilterOption[0];
            }

            FlagFilter flagFilter = flagFilterSupplier.Supply();
            foreach (ItemFilterOption option in filterOptions)
            {
                flagFilter.Add(option);
            }

            ItemInfo itemInfo = itemInfoFactory.Create();
            ManufacturerFilter manufacturerFilter = manufacturerFilterFactory.Create("Creator");
            SearchTermBoxFilter searchTermBoxFilter = searchTermBoxFilterFactory.Create(searchFields);
            // Pagination is built from the same ItemInfo that is later passed to the changes
            // manager.
            Pagination pagination = paginationFactory.Create(itemInfo);
            ItemsOnPageState itemsOnCurrentPage = itemsOnPageFactory.Create();
            Support.FilterState filterState = combinedFilterFactory.Create(flagFilter, manufacturerFilter, searchTermBoxFilter, pagination);
            PageQuery pageQuery = pageQueryFactory.Create(localServer, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination);
            Selection selection = multiSelection ? selectionFactory.CreateMultiSelection() : selectionFactory.CreateSingleSelection();
            // A project file is preselected only in single-selection mode, and there the selection
            // must be an ItemSelector or the cast throws. In multi-selection mode the argument is
            // ignored.
            if (projectFile != null && !multiSelection)
            {
                ((ItemSelector)selection).Select(projectFile);
            }

            LocalServerState localServerState = localServerStateFactory.Create();
            // Every part must exist before this call. It receives all of them plus the two extra
            // injected services and returns the disposable that the session will own and dispose.
            IDisposable changesManager = changesManagerFactory.Connect(serviceFifteen, serviceSixteen, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination, itemsOnCurrentPage, filterState, pageQuery, selection, localServerState, itemInfo);
            return new LocalServerSession(localServer, selection, flagFilter, manufacturerFilter, searchTermBoxFilter, pagination, localServerState, itemsOnCurrentPage, changesManager);
        }
    }
}
