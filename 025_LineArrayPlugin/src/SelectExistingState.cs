/*
 * Editor state that sets the selecting-existing flag and, when the selection holds a container
 * whose payload matches the target value, shows a path node built for that container. A venue item
 * change leaves for Left, a receiver insert leaves for Top and an audience-area insert leaves for
 * Center. Each exit removes the nodes from the host and disposes those that are disposable.
 */
namespace LineArrayPlugin
{
    using Geometry;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class SelectExistingState : EditorState
    {
        readonly EditorContext states;
        readonly ViewState viewState;
        readonly IPathFinder pathFinder;
        readonly IItemCollection2<IItemContainer> selection;
        readonly ChildrenHost host;
        readonly IObjectCollection target;

        List<IItemMirror> nodes;

        public SelectExistingState(EditorContext context, ViewState state, IPathFinder finder, IItemCollection2<IItemContainer> selectedItems, ChildrenHost childrenHost, IObjectCollection targetObject)
        {
            states = context;
            viewState = state;
            pathFinder = finder;
            selection = selectedItems;
            host = childrenHost;
            target = targetObject;
        }

        public override void Enter()
        {
            // Reset on each entry so that nodes from an earlier visit are not removed or disposed
            // a second time.
            nodes = new List<IItemMirror>();
            viewState.IsSelectingExisting = true;
            IItemContainer system = selection.Items.FirstOrDefault(IsTarget);

            // With no match the list stays empty, so Leave removes and disposes nothing.
            if (system == null)
                return;

            nodes.Add(pathFinder.FindPath(system));
            host.AddItems(nodes);
        }

        public override void OnSelectedVenueItemChanged()
        {
            Leave(states.Left);
        }

        public override void OnStartInsertReceiver()
        {
            Leave(states.Top);
        }

        public override void OnStartInsertAudienceArea()
        {
            Leave(states.Center);
        }

        void Leave(EditorState next)
        {
            host.RemoveItems(nodes.Select(system => system.Surface));

            // Nodes built by VenueLayoutNodeFactory unsubscribe from their container's events when
            // disposed here.
            foreach (IDisposable item in nodes.OfType<IDisposable>())
                item.Dispose();

            TransitionTo(next);
        }

        bool IsTarget(IItemContainer item)
        {
            return item.Payload == target.Value;
        }
    }
}
