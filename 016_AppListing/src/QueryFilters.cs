/*
 * Holds the mutable filter, selection, count and paging state of the listing, and most of these
 * objects raise a change event through EventRaiser when they are updated. Pagination reads the
 * total from an IFilteredItemCount and recomputes its page count whenever that count changes,
 * clamping the current page to the new range. Some setters raise their event only on a real change
 * (IsFaulted, FilteredItemCount, CurrentPage). Others raise it on every assignment or call
 * (SearchText, PageItems, MatchingValues, flag selection). ServerStateTracker also forwards the
 * server's own StateChanged and must be disposed to drop that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Listing
{
    /// <summary>
    /// The property list is fixed at construction; only the search text changes, and it starts as
    /// an empty string.
    /// </summary>
    internal class PropertySearch : ISearchText
    {
        private string searchText;
        private IEnumerable<string> availableProperties;

        public PropertySearch(IEnumerable<string> properties)
        {
            Guard.RequireNotNull(properties, "properties");
            AvailableProperties = properties;
            searchText = string.Empty;
        }


        public IEnumerable<string> AvailableProperties
        {
            get => availableProperties;
            private set => availableProperties = value;
        }

        public string SearchText
        {
            get => searchText;
            // Raises SearchTextChanged on every assignment, even when the new text equals the old
            // one.
            set
            {
                searchText = value;
                EventRaiser.Raise(SearchTextChanged);
            }
        }

        public event Action SearchTextChanged;
    }

    /// <summary>
    /// As a struct, Flag uses field-by-field value equality, so FlagFilter.DeselectFlag removes a
    /// flag only when both Name and Value match.
    /// </summary>
    public struct Flag
    {
        private string flagName;
        private string flagValue;

        public Flag(string name, string value)
            : this()
        {
            Name = name;
            Value = value;
        }


        public string Name
        {
            get => flagName;
            set => flagName = value;
        }

        public string Value
        {
            get => flagValue;
            set => flagValue = value;
        }
    }

    public class ItemSource : IPageItems
    {
        /// <summary>
        /// Starts as an empty array, so readers get an empty sequence before any page has been
        /// loaded.
        /// </summary>
        private IEnumerable<ListItem> pageItems = new ListItem[0];

        public IEnumerable<ListItem> PageItems
        {
            get => pageItems;
            set
            {
                // Null is rejected while an empty sequence is allowed, and the event fires on
                // every assignment without comparing contents.
                Guard.RequireNotNull(value);
                pageItems = value;
                EventRaiser.Raise(PageItemsChanged);
            }
        }

        public event Action PageItemsChanged;
    }

    /// <summary>
    /// Combines two sources of change, the local IsFaulted flag set by query code and state changes
    /// reported by the server, and surfaces both through one StateChanged event.
    /// </summary>
    public class ServerStateTracker : IServerState, IDisposable
    {
        private readonly ILocalServer server;

        private bool isFaulted;

        public ServerStateTracker(ILocalServer server)
        {
            Guard.RequireNotNull(server, "server");
            this.server = server;
            // The subscription keeps this tracker referenced from the server until Dispose removes
            // it.
            this.server.StateChanged += OnServerStateChanged;
        }


        public bool IsFaulted
        {
            get => isFaulted;
            set
            {
                // Returning early on an equal value means repeated failures raise StateChanged
                // only once.
                if (isFaulted == value)
                {
                    return;
                }

                isFaulted = value;
                EventRaiser.Raise(StateChanged);
            }
        }

        public event Action StateChanged;

        public void Dispose()
        {
            server.StateChanged -= OnServerStateChanged;
        }

        private void OnServerStateChanged()
        {
            // Forwards the server's notification without changing isFaulted.
            EventRaiser.Raise(StateChanged);
        }
    }

    /// <summary>
    /// Allows many items but treats items with the same Id as one, checking Id rather than relying
    /// only on the HashSet's own equality.
    /// </summary>
    public class SelectionSet : IMutableSelection, ISelection
    {
        private readonly HashSet<ListItem> selectedItems = new HashSet<ListItem>();

        public IEnumerable<ListItem> SelectedItems => selectedItems;

        public event Action SelectionChanged;

        public void ClearSelection()
        {
            if (!SelectedItems.Any())
            {
                return;
            }

            selectedItems.Clear();
            EventRaiser.Raise(SelectionChanged);
        }

        public void RemoveFromSelection(ListItem item)
        {
            // AddToSelection keeps at most one stored item per Id, so SingleOrDefault finds zero
            // or one match; the stored instance is removed, because it may be a different object
            // from the argument that shares its Id.
            ListItem match = SelectedItems.SingleOrDefault(Matches);
            if (match == null)
            {
                return;
            }

            selectedItems.Remove(match);
            EventRaiser.Raise(SelectionChanged);
            return;

            bool Matches(ListItem candidate)
            {
                return candidate.Id == item.Id;
            }
        }

        public void AddToSelection(ListItem item)
        {
            // An item whose Id is already selected is ignored and raises no event, even when it is
            // a different instance.
            if (SelectedItems.Any(MatchesItem))
            {
                return;
            }

            selectedItems.Add(item);
            EventRaiser.Raise(SelectionChanged);
            return;

            bool MatchesItem(ListItem candidate)
            {
                return candidate.Id == item.Id;
            }
        }
    }

    public class TotalCountSource : IFilteredItemCount
    {
        private int filteredItemCount;

        public int FilteredItemCount
        {
            get => filteredItemCount;
            set
            {
                // The early return makes listeners such as Pagination recompute only when the
                // count really changes.
                if (value == filteredItemCount)
                {
                    return;
                }

                filteredItemCount = value;
                EventRaiser.Raise(FilteredItemCountChanged);
            }
        }

        public event Action FilteredItemCountChanged;
    }

    /// <summary>
    /// RequestedPage holds the page size and ItemsPerPage returns the number of pages; CurrentPage
    /// is kept within 1 to ItemsPerPage.
    /// </summary>
    public class Pagination : IPagination, IPageSettings
    {
        private readonly IFilteredItemCount itemCount;
        private int pageSize;
        private int currentPage;
        private int pageCount;

        public Pagination(IFilteredItemCount filteredItemCount)
        {
            itemCount = filteredItemCount;
            itemCount.FilteredItemCountChanged += UpdatePageCount;
            // Setting RequestedPage to 4 already runs UpdatePageCount and raises FilterChanged;
            // CurrentPage then moves from 0 to 1, which always passes validation because the page
            // count is at least 1, and raises PageChanged.
            RequestedPage = 4;
            UpdatePageCount();
            CurrentPage = 1;
        }

        private void UpdatePageCount()
        {
            // Example: 10 items with a page size of 4 gives ceiling(2.5) = 3 pages, and 0 items
            // gives 0, which the next line raises to 1 so there is always at least one page.
            int count = Convert.ToInt32(Math.Ceiling((double) itemCount.FilteredItemCount / RequestedPage));
            pageCount = Math.Max(1, count);
            // If the count shrinks, say from 3 pages to 2 while on page 3, the current page drops
            // to 2 and PageChanged fires before ItemsPerPageChanged; during construction
            // currentPage is still 0, so this step is skipped.
            if (currentPage > ItemsPerPage)
            {
                currentPage = ItemsPerPage;
                EventRaiser.Raise(PageChanged);
            }

            EventRaiser.Raise(ItemsPerPageChanged);
        }

        public int RequestedPage
        {
            get => pageSize;
            set
            {
                // Values below 1 throw before any state changes, which also keeps UpdatePageCount
                // from dividing by zero.
                if (value < 1)
                {
                    throw new ArgumentException("A page has to contain at least one item.", "PageSize");
                }

                pageSize = value;
                UpdatePageCount();
                // FilterChanged is raised after the page count update, so listeners already see
                // the new page count.
                EventRaiser.Raise(FilterChanged);
            }
        }

        public int ItemsPerPage => pageCount;

        public int CurrentPage
        {
            get => currentPage;
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException($"Invalid page number ({value}).");
                }


                // A page number beyond the current page count throws rather than being clamped.
                if (value > ItemsPerPage)
                {
                    throw new ArgumentException($"Invalid page number ({value} of {ItemsPerPage})");
                }


                if (currentPage == value)
                {
                    return;
                }

                currentPage = value;
                EventRaiser.Raise(PageChanged);
            }
        }

        public event Action PageChanged;

        public event Action FilterChanged;

        public event Action ItemsPerPageChanged;
    }

    /// <summary>
    /// The property name is fixed and must be non-null and non-empty; the matching values are the
    /// accepted values for that one property.
    /// </summary>
    internal class PropertySearchTermFilter : IPropertySearch
    {
        private HashSet<string> values;

        private string property;

        public PropertySearchTermFilter(string propertyName)
        {
            Guard.RequireNotNull(propertyName, "propertyName");

            if (string.Empty == propertyName)
            {
                throw new ArgumentException("Invalid property.");
            }

            values = new HashSet<string>();


            PropertyName = propertyName;
        }

        public string PropertyName
        {
            get => property;
            private set => property = value;
        }

        public IEnumerable<string> MatchingValues
        {
            get => values;
            set
            {
                // The values are copied into a new set, so duplicates are dropped and later
                // changes to the passed collection have no effect; a null value makes the HashSet
                // constructor throw ArgumentNullException.
                values = new HashSet<string>(value);
                EventRaiser.Raise(SearchChanged);
            }
        }

        public event Action SearchChanged;

        public void ClearSearchTerms()
        {
            // Raises SearchChanged even when the set was already empty.
            values.Clear();
            EventRaiser.Raise(SearchChanged);
        }
    }

    /// <summary>
    /// Keeps flags in a list in selection order, so the same name can appear more than once, and
    /// the dictionary-based queries then use the last value for that name.
    /// </summary>
    internal class FlagFilter : IFlagSet
    {
        private readonly List<Flag> flags;

        public FlagFilter()
        {
            flags = new List<Flag>();
        }

        public FlagFilter(IEnumerable<Flag> flags)
        {
            Guard.RequireNotNull(flags, "flags");
            this.flags = flags.ToList();
        }

        public IEnumerable<Flag> Flags => flags;

        public event Action FlagsChanged;

        public void DeselectFlag(Flag flag)
        {
            // List.Remove drops only the first equal flag and returns false when none matches, and
            // FlagsChanged fires either way.
            flags.Remove(flag);
            EventRaiser.Raise(FlagsChanged);
        }

        public void SelectFlag(Flag flag)
        {
            // There is no duplicate check, so selecting a flag that is already selected adds a
            // second copy.
            flags.Add(flag);
            EventRaiser.Raise(FlagsChanged);
        }
    }
}
