/*
 * Exercises the WinForms search widgets the way a user would: it looks up their child controls by
 * name, changes their text or selection, and captures the events the panels raise in local
 * variables. The tests cover the search box raising SearchRequested only on typing, the prefilter
 * list with its leading all-entry, and selection kept across SetItems. They also cover arrow-key
 * paging and row layout in the results list, and the DisposeChildren extension.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SearchPanels;
using sui;
using Xunit;

public class SearchPanelsTests
{
    /// <summary>
    /// Row is a minimal result row: a Label that also satisfies IResultItem, so SetResults can
    /// place it and later dispose it.
    /// </summary>
    private class Row : Label, IResultItem
    {
    }

    private class KeyedResults : PaginatedQueryResults
    {
        /// <summary>
        /// ProcessCmdKey is protected, so this subclass exposes it; the Message passed along is
        /// empty, and the return value tells whether the key was handled.
        /// </summary>
        public bool Press(Keys key)
        {
            var message = new Message();
            return ProcessCmdKey(ref message, key);
        }
    }

    /// <summary>
    /// Find searches the whole child tree, and Single throws if the name matches no control or
    /// several, so a renamed control fails the test at once.
    /// </summary>
    private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

    [Fact]
    public void SearchPanelRaisesSearchOnTypingAndReportsTheAllEntryAsEverything()
    {
        var panel = new ItemSearchPanel(new ItemSearchTexts { Key = "Any", SearchLabelText = "s", ItemsLabelText = "i", PrefilterLabelText = "p" });
        int searches = 0;
        panel.SearchRequested += () => searches++;
        // Setting SearchText from code must not count as a search; only the text box edit below
        // does, which is why the expected count is 1.
        panel.SearchText = "set from code";
        Find<TextBox>(panel, "_searchBox").Text = "typed";
        Assert.Equal(1, searches);
        Assert.Equal("typed", panel.SearchText);

        IEnumerable<string> reported = null;
        ((SearchPanels.ISelectionSource)panel).SelectionChanged += selection => reported = selection;
        // Items are given as B, A, but the list shows them sorted after the all-entry, whose text
        // is the Key in brackets.
        panel.SetSelectedItems(new[] { "B", "A" });
        var list = Find<ListBox>(panel, "_listBoxPrefilter");
        Assert.Equal(new[] { "[Any]", "A", "B" }, list.Items.Cast<string>());
        list.SelectedItem = "B";
        Assert.Equal(new[] { "B" }, reported);
        // Picking the all-entry reports every list entry, the all-entry included, not just itself.
        list.SelectedItem = "[Any]";
        Assert.Equal(new[] { "[Any]", "A", "B" }, reported);
    }

    [Fact]
    public void PrefilterKeepsSelectionAcrossNewItemsWithoutReportingIt()
    {
        var prefilter = new ItemSearchPrefilter();
        var reports = new List<string[]>();
        prefilter.SelectionChanged += selection => reports.Add(selection.ToArray());
        prefilter.SetItems(new[] { "X", "Y" });
        var list = Find<ListBox>(prefilter, "ManufacturerList");
        list.SelectedItem = "Y";
        Assert.Equal(new[] { "Y" }, reports.Single());

        // Y is still present, so it stays selected; keeping it must not raise SelectionChanged, so
        // reports still holds a single entry.
        prefilter.SetItems(new[] { "Y", "Z" });
        Assert.Single(reports);
        Assert.Equal(new[] { "Y" }, list.SelectedItems.Cast<string>());

        // Adding index 0 selects the list's first entry; the last report then holds that entry
        // followed by every item, as the all-entry does in the panel test.
        list.SelectedIndices.Add(0);
        Assert.Equal(new[] { "[otvo]", "Y", "Z" }, reports.Last());
    }

    [Fact]
    public void ResultsPageByArrowsReportRowsPerPageAndShowRowsTopDownOrAMessage()
    {
        var results = new KeyedResults();
        int paging = 0;
        results.PreviousRequested += () => paging--;
        results.NextRequested += () => paging += 10;
        // Each Press must return true, meaning the key was handled; the total 19 is -1 + 10 + 10,
        // so one of the three keys pages back and two page forward.
        Assert.True(results.Press(Keys.Up) && results.Press(Keys.Right) && results.Press(Keys.Down));
        Assert.Equal(19, paging);

        int rowsPerPage = 0;
        results.RowsPerPageChanged += rows => rowsPerPage = rows;
        // The control reports how many whole 24-pixel rows fit; the expected value is the integer
        // quotient 259 / 24 = 10.
        results.SetRowHeight(24);
        Assert.Equal(259 / 24, rowsPerPage);

        var rows = new[] { new Row(), new Row() };
        results.SetResults(rows);
        // Rows are stacked top-down in the order given.
        Assert.True(rows[0].Top < rows[1].Top);

        // A null result set disposes the rows shown before and puts a fixed message text in a
        // control nested one level inside the results control.
        results.SetResults(null);
        Assert.True(rows[0].IsDisposed && rows[1].IsDisposed);
        Assert.Contains(results.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()), c => c.Text == "otvn");
    }

    [Fact]
    public void DisposeChildrenDisposesEveryChild()
    {
        var parent = new Panel();
        var children = new[] { new Label(), new Label() };
        parent.Controls.AddRange(children);
        // Both checks are needed: disposed children must also be gone from the collection, and
        // removed children must also be disposed.
        parent.DisposeChildren();
        Assert.Empty(parent.Controls);
        Assert.All(children, c => Assert.True(c.IsDisposed));
    }
}
