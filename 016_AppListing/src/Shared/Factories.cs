using System.Collections.Generic;

namespace Shared
{
    /// <summary>
    /// Makes the flags view of each flags view model.
    /// </summary>
    public class ResultsFactory
    {
        public FlagsControl Create() => new FlagsControl();
    }

    /// <summary>
    /// Makes the search text view of each search text binding.
    /// </summary>
    public class ResultsFactory2
    {
        public SearchTextControl Create() => new SearchTextControl();
    }

    public class PaginationViewFactory
    {
        public PaginationControl CreateView() => new PaginationControl();
    }

    public class ItemPanelsFactory
    {
        public ItemPanelsControl CreateView() => new ItemPanelsControl();
    }

    /// <summary>
    /// The names of the item properties the item panels show.
    /// </summary>
    public class ItemPanelPropertyProvider
    {
        public ItemPanelPropertyProvider(IEnumerable<string> properties)
        {
            Properties = properties;
        }

        public IEnumerable<string> Properties { get; }
    }
}
