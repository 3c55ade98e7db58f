/*
 * Returns a new LabelSelectionView for each lockable passed to QueryState and gives each view the
 * same opener and view factory held here. No arguments are checked.
 */
using System.ComponentModel.Composition;
using Geometry;

namespace LineArrayPlugin
{
    [Export]
    internal class QueryViewFactory : IStateQuery
    {
        private readonly IOpenerUntyped opener;
        private readonly ILabelSelectionViewFactory viewFactory;

        public QueryViewFactory(IOpenerUntyped opener, ILabelSelectionViewFactory viewFactory)
        {
            this.opener = opener;
            this.viewFactory = viewFactory;
        }

        public IItemProvider2 QueryState(ILockable lockable)
        {
            return new LabelSelectionView(lockable, viewFactory, opener);
        }
    }
}
