/*
 * Exercises the listing stack against a fake listing of six items, i0 to i5. Maker values, search
 * text and flags narrow the count and the shown page, and selection and pagination react to each
 * filter change. A failed server query faults the shared state tracker. The view tests build
 * panels, the flags list box, the search box and the page number box through the factories, then
 * check that each stays in step with its model. A recording controller factory lets them click
 * panels and see old ones disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Listing;
using Shared;
using Xunit;

public class ListingTests
{
    /// <summary>
    /// Activate raises ItemActivated with the item the controller was made for, which simulates a
    /// click; Dispose only records that it ran, so a test can check that a page change released the
    /// old panels.
    /// </summary>
    private class PanelController : IItemPanelController
    {
        public ListItem Item;
        public bool Disposed;
        public object Content { get; } = new ItemPanel();
        public event Action<ListItem> ItemActivated;
        public void Activate() => ItemActivated?.Invoke(Item);
        public void SetSelectedState(bool selected) { }
        public void Dispose() => Disposed = true;
    }

    /// <summary>
    /// Keeps the controllers in creation order, so Made[1] is the panel for the second item of the
    /// first page shown.
    /// </summary>
    private class PanelControllerFactory : IItemPanelControllerFactory
    {
        public readonly List<PanelController> Made = new List<PanelController>();
        public IItemPanelController CreateItemPanelController(ListItem item, IMutableSelection selection)
        {
            var controller = new PanelController { Item = item };
            Made.Add(controller);
            return controller;
        }
    }

    /// <summary>
    /// Depth-first walk that yields every descendant of root, each one before its own children;
    /// root itself is not yielded.
    /// </summary>
    private static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    [Fact]
    public void BindingsShowAFilteredPageAndFollowEveryFilter()
    {
        var listing = new ListingFakeListing();
        // Bind returns a disposable, and the asserts after this block show that disposing it stops
        // the listing from following filter changes.
        using (listing.Bind())
        {
            Assert.Equal(6, listing.Count.FilteredItemCount);
            // Four items show on page 1, and page 2 holds the remaining two of the six.
            Assert.Equal(new[] { "i0", "i1", "i2", "i3" }, listing.PageIds);
            listing.Pagination.CurrentPage = 2;
            Assert.Equal(new[] { "i4", "i5" }, listing.PageIds);

            // A filter change sends pagination back to page 1, and only the items with maker A
            // remain.
            listing.Makers.MatchingValues = new[] { "A" };
            Assert.Equal(1, listing.Pagination.CurrentPage);
            Assert.Equal(new[] { "i0", "i2", "i4" }, listing.PageIds);
            listing.Text.SearchText = "Box 4";
            Assert.Equal(new[] { "i4" }, listing.PageIds);
            // Adding a flag on top of the maker and search filters still leaves i4 as the single
            // match.
            listing.Flags.SelectFlag(new Flag("Line", "1"));
            Assert.Equal(1, listing.Count.FilteredItemCount);
        }
        // The binding is already disposed here, so clearing the search text leaves the page
        // unchanged.
        listing.Text.SearchText = "";
        Assert.Equal(new[] { "i4" }, listing.PageIds);
    }

    [Fact]
    public void SelectionPinsItsPageAndLosesItemsFilteredOut()
    {
        var listing = new ListingFakeListing();
        using (listing.Bind())
        {
            // A selected item pins its page: after the search, pagination moves to page 2, where
            // i5 sits, instead of returning to page 1.
            listing.Selection.AddToSelection(new ListItem { Id = "i5" });
            listing.Text.SearchText = "Box";
            Assert.Equal(2, listing.Pagination.CurrentPage);
            Assert.Equal(new[] { "i4", "i5" }, listing.PageIds);

            // Maker A keeps only i0, i2 and i4, so i5 drops out of the selection and the page
            // falls back to 1.
            listing.Makers.MatchingValues = new[] { "A" };
            Assert.Empty(listing.Selection.SelectedItems);
            Assert.Equal(1, listing.Pagination.CurrentPage);
        }
    }

    [Fact]
    public void AFlagSetTwiceStillFindsTheFilteredItems()
    {
        var listing = new ListingFakeListing();
        // The flag is selected before any binding exists, yet the query still returns all six
        // items and the indexer places i5 at 2.
        listing.Flags.SelectFlag(new Flag("Line", "1"));
        Assert.Equal(new[] { "i0", "i1", "i2", "i3", "i4", "i5" }, listing.Query.GetAllFilteredItems().Select(item => item.Id));
        Assert.Equal(2, listing.Indexer.IndexOf(new ListItem { Id = "i5" }));
    }

    [Fact]
    public void AFailedQueryFaultsItsContextAndStopsFurtherQueries()
    {
        var listing = new ListingFakeListing();
        var state = new ServerStateTracker(listing.Server);
        int changes = 0;
        state.StateChanged += () => changes++;
        // The fake server fills two constructor parameters, and the tracker watches the same
        // server, so its failures and state changes reach one listener.
        var context = new QueryContext(listing.Flags, listing.Makers, listing.Text, listing.Server, listing.Pagination, listing.Server, state);
        Assert.Equal(6, context.CountFilteredItems());

        // A failing server yields a count of 0 and an empty page rather than an exception.
        // StateChanged fires once across both failing calls.
        listing.Server.Fails = true;
        Assert.Equal(0, context.CountFilteredItems());
        Assert.Empty(context.GetPageItems());
        Assert.True(state.IsFaulted);
        Assert.Equal(1, changes);

        // The context stays faulted after the failure is cleared: it runs no query, so the
        // server's Executed count does not move.
        listing.Server.Fails = false;
        int executed = listing.Server.Executed;
        Assert.Empty(context.GetAllFilteredItems());
        Assert.Equal(executed, listing.Server.Executed);
        // A state change raised by the server reaches the tracker's listener, bringing the count
        // to 2.
        listing.Server.RaiseStateChanged();
        Assert.Equal(2, changes);
    }

    [Fact]
    public void PaginationCountsPagesAndPullsThePageBack()
    {
        // ItemsPerPage reads 3 for ten items and 1 for none. Lowering the count to five pulls page
        // 3 back to 2. With zero items, page 2 and a requested page 0 throw ArgumentException.
        var count = new TotalCountSource { FilteredItemCount = 10 };
        var pagination = new PaginationFactory().CreatePagination(count);
        Assert.Equal(3, pagination.ItemsPerPage);
        pagination.CurrentPage = 3;
        count.FilteredItemCount = 5;
        Assert.Equal(2, pagination.CurrentPage);
        count.FilteredItemCount = 0;
        Assert.Equal(1, pagination.ItemsPerPage);
        Assert.Throws<ArgumentException>(() => pagination.CurrentPage = 2);
        Assert.Throws<ArgumentException>(() => pagination.RequestedPage = 0);
    }

    [Fact]
    public void ItemPanelsFollowThePageForwardClicksAndKeepTheFirstItemOnResize()
    {
        var listing = new ListingFakeListing();
        var controllers = new PanelControllerFactory();
        using (listing.Bind())
        {
            // The presenter is built over the fake's selection, state, pagination, page items and
            // indexer, with the recording factory so panels can be counted and clicked.
            var presenter = new QueryStateFactory(new ChangeTrackerFactory(new PaginationViewFactory()), new ItemPanelsFactory(), controllers, new ItemPanelPropertyProvider(new[] { "Name" }))
                .CreateItemListing(listing.Selection, listing.State, listing.Pagination, listing.PageItems, listing.Indexer);
            var root = (Control)presenter.PanelsView;
            Assert.Equal(4, All(root).OfType<ItemPanel>().Count());
            ListItem clicked = null;
            presenter.ItemClicked += item => clicked = item;
            controllers.Made[1].Activate();
            Assert.Equal("i1", clicked.Id);

            // Moving to page 2 disposes all four page-1 controllers and leaves two panels, for i4
            // and i5.
            listing.Pagination.CurrentPage = 2;
            Assert.True(controllers.Made.Take(4).All(c => c.Disposed));
            Assert.Equal(2, All(root).OfType<ItemPanel>().Count());
            // The page-size box is the NumericUpDown outside any FlowLayoutPanel. At two per page,
            // i4 (index 4) falls on page 3, so the first shown item stays on screen.
            var pageSize = All(root).OfType<NumericUpDown>().Single(box => !(box.Parent is FlowLayoutPanel));
            pageSize.Value = 2;
            Assert.Equal(3, listing.Pagination.CurrentPage);

            // Faulting the shared state removes every panel.
            listing.State.IsFaulted = true;
            Assert.Empty(All(root).OfType<ItemPanel>());
        }
    }

    [Fact]
    public void FlagsViewOffersTheValuesUnderTheFlagsAndPassesPicksOn()
    {
        var listing = new ListingFakeListing();
        // The list box offers a leading entry and then the maker values A and B; picking B sets
        // the makers filter to B alone.
        var model = new ResultSetFactory(listing.Server, listing.Server, new ResultsFactory()).CreateFlagsViewModel(listing.Flags, listing.Makers, listing.State);
        var list = All((Control)model.FlagsView).OfType<ListBox>().Single();
        Assert.Equal(new[] { "[otvo]", "A", "B" }, list.Items.Cast<string>());
        list.SelectedItem = "B";
        Assert.Equal(new[] { "B" }, listing.Makers.MatchingValues);
    }

    [Fact]
    public void FlagFilterModelIsCheckedExactlyWhenItsFlagsAreSelected()
    {
        // The flag set starts empty and the model unchecked. Checking the model adds the flag, and
        // deselecting the flag on the set unchecks the model again.
        var flags = new FlagFilterFactory().CreateFlagSet(new Flag[0]);
        var model = new ItemFilterModel("line");
        new SortedQueryFactory().CreateMatchState(new[] { new Flag("Line", "1") }, flags, model);
        Assert.False(model.IsChecked);
        model.IsChecked = true;
        Assert.True(model.IsChecked);
        Assert.Contains(new Flag("Line", "1"), flags.Flags);
        flags.DeselectFlag(new Flag("Line", "1"));
        Assert.False(model.IsChecked);
        Assert.DoesNotContain(new Flag("Line", "1"), flags.Flags);
    }

    [Fact]
    public void SearchTextAndPageNumberBindBothWays()
    {
        // Typing into the box updates SearchText, and setting SearchText updates the box.
        var text = new PropertySearchFactory().CreateSearchText(new[] { "Name" });
        var box = (TextBox)new ResultsViewFactory(new ResultsFactory2()).CreateSearchTextBinding(text).SearchTextView;
        box.Text = "typed";
        Assert.Equal("typed", text.SearchText);
        text.SearchText = "set";
        Assert.Equal("set", box.Text);

        var pagination = new PaginationFactory().CreatePagination(new TotalCountSource { FilteredItemCount = 12 });
        // The page number box is the only NumericUpDown directly in the pagination view, and it
        // mirrors CurrentPage both ways.
        var view = (Control)new ChangeTrackerFactory(new PaginationViewFactory()).BindPagination(pagination).PaginationView;
        var pageBox = view.Controls.OfType<NumericUpDown>().Single();
        pagination.CurrentPage = 3;
        Assert.Equal(3, pageBox.Value);
        pageBox.Value = 2;
        Assert.Equal(2, pagination.CurrentPage);
    }
}
