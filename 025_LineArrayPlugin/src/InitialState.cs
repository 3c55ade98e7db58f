/*
 * Editor state for inserting an audience area. It hides the toggle and the audience areas, gets a
 * port for the first selected item and shows a node that wraps the port. A port update, the end of
 * the audience-area insert or a venue item change finishes to the Left state, and a receiver
 * insert finishes to Top. Finish clears the insert flag, unsubscribes and removes the node.
 */
namespace LineArrayPlugin
{
    using Geometry;
    using System.Collections.Generic;
    using System.Linq;

    internal class InitialState : EditorState
    {
        readonly EditorContext states;
        readonly ToggleableItem toggle;
        readonly AudienceAreaCollection audienceAreas;
        readonly ViewState viewState;
        readonly IPortProvider portProvider;
        readonly IItemCollection2<IItemContainer> selection;
        readonly ChildrenHost host;

        ModelNode2 node;
        IUpdatablePort port;

        public InitialState(EditorContext context, ToggleableItem toggleItem, AudienceAreaCollection areas, ViewState state, IPortProvider ports, IItemCollection2<IItemContainer> selectedItems, ChildrenHost childrenHost)
        {
            states = context;
            toggle = toggleItem;
            audienceAreas = areas;
            viewState = state;
            portProvider = ports;
            selection = selectedItems;
            host = childrenHost;
        }

        public override void Enter()
        {
            toggle.IsChecked = false;
            audienceAreas.IsSelected = false;
            List<IItemMirror> lst = new List<IItemMirror>();
            // First throws InvalidOperationException when the selection is empty.
            port = portProvider.GetPort(selection.Items.First());
            // The parameterless Finish overload matches the Updated handler, so a port update
            // leads to the Left state.
            port.Updated += Finish;
            node = new ModelNode2(0, port);
            lst.Add(node);
            host.AddItems(lst);
        }

        public override void OnEndInsertAudienceArea()
        {
            Finish(states.Left);
        }

        public override void OnStartInsertReceiver()
        {
            Finish(states.Top);
        }

        public override void OnSelectedVenueItemChanged()
        {
            Finish(states.Left);
        }

        void Finish()
        {
            Finish(states.Left);
        }

        void Finish(EditorState state)
        {
            viewState.IsInsertingAudienceArea = false;
            // Without this, a later update on the same port would call Finish again after the
            // state had been left.
            port.Updated -= Finish;
            host.RemoveItems(Enumerable.Repeat(node.Metadata, 1));
            TransitionTo(state);
        }
    }

}
