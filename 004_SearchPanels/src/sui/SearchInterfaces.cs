using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace sui
{
    /// <summary>
    /// Gives the object that stands for a view, e.g. the control to place on a form.
    /// </summary>
    public interface ISelfProvider
    {
        object Self { get; }
    }

    /// <summary>
    /// A search box with a prefilter list and an area for the results view.
    /// </summary>
    public interface ISearchPanel
    {
        string SearchText { get; set; }

        event Action SearchRequested;

        void AddResultView(object view);

        void SetSelectedItems(IEnumerable<string> items);
    }

    /// <summary>
    /// A row shown by an IPaginatedResultsView.
    /// </summary>
    public interface IResultItem
    {
    }

    /// <summary>
    /// Asks for another page size or for the page before or after.
    /// </summary>
    public interface IPaginationEvents
    {
        event Action<int> RowsPerPageChanged;

        event Action PreviousRequested;

        event Action NextRequested;
    }

    /// <summary>
    /// The control that steps through a list of items a page at a time (the line-array program's
    /// item navigators listen to its previous/next requests).
    /// </summary>
    public interface ScrollSelectionControl : IPaginationEvents
    {
    }

    /// <summary>
    /// Shows one page of results, or a message when there are none.
    /// </summary>
    public interface IPaginatedResultsView : ISelfProvider
    {
        void SetRowHeight(int elementHeight);

        void SetChildView(object view);

        void SetResults(IEnumerable<IResultItem> items);

        void ShowNoResultsMessage();

        void ShowPlaceholderMessage();
    }

    /// <summary>
    /// Hands key and mouse input on to another view.
    /// </summary>
    public interface IInputForwarder
    {
        void ForwardKeyEvent(KeyEventArgs e);

        void ForwardMouseEvent(MouseEventArgs e);
    }
}
