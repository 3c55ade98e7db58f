/*
 * Builds one toolbar from several item providers. It gives the toolbar fixed separator positions
 * and the joined items of every provider, then returns the toolbar's byhm result as its object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    class CombinedItemsSource : IObjectProvider
    {
        private Geometry.ngfr toolbar;

        private IEnumerable<IItemProvider2> providers;
        private readonly List<int> separatorPositions = new List<int>() {3, 4};

        public CombinedItemsSource(Geometry.ngfr toolbarView, IEnumerable<IItemProvider2> itemProviders)
        {
            if (toolbarView == null)
            {
                throw new ArgumentNullException();
            }

            if (itemProviders == null)
            {
                throw new ArgumentNullException();
            }

            toolbar = toolbarView;
            providers = itemProviders;
            toolbar.byhl(separatorPositions);
            // SelectMany keeps provider order and is lazy, so each provider's GetItems runs only
            // when byhk enumerates the sequence; providers giving 3 and 2 items yield 5 items, the
            // first provider's items first.
            toolbar.byhk(itemProviders.SelectMany(i => i.GetItems()));
        }

        public object GetObject()
        {
            return toolbar.byhm();
        }
    }
}
