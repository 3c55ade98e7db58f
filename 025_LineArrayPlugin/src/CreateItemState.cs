/*
 * Editor state for placing a receiver. On entry it hides the toggle and the audience areas,
 * acquires content, adds a joint element for that content to the chart, and shows a node that
 * wraps a port connected to the content. A port update, a venue item change or an end-of-insert
 * event leaves for the Left state, while starting an audience-area insert leaves for Center. Each
 * exit removes the element and the node and unsubscribes from the port.
 */
namespace LineArrayPlugin
{
    using Geometry;
    using System.Collections.Generic;
    using System.Linq;

    internal class CreateItemState : EditorState
    {
        readonly IAcceptorProvider acceptorProvider;
        readonly IJointFactory jointFactory;
        readonly IChartContainer chart;
        readonly IPortConnector portConnector;
        readonly ChildrenHost host;
        readonly ViewState viewState;
        readonly EditorContext states;
        readonly AudienceAreaCollection audienceAreas;
        readonly ToggleableItem toggle;
        IRefreshablePort port;
        ElementVisu element;
        IItemMirror node;

        public CreateItemState(IAcceptorProvider acceptors, IJointFactory joints, IChartContainer chartContainer, IPortConnector connector, ChildrenHost childrenHost, ViewState state, EditorContext context, AudienceAreaCollection areas, ToggleableItem toggleItem)
        {
            acceptorProvider = acceptors;
            jointFactory = joints;
            chart = chartContainer;
            portConnector = connector;
            host = childrenHost;
            viewState = state;
            states = context;
            audienceAreas = areas;
            toggle = toggleItem;
        }

        public override void Enter()
        {
            toggle.IsChecked = false;

            List<ElementVisu> xform = new List<ElementVisu>();
            IActivatable2 content = acceptorProvider.Acquire();
            element = jointFactory.CreateJoint(content);
            xform.Add(element);
            chart.AddElements(xform);

            List<IItemMirror> shapes = new List<IItemMirror>();
            port = portConnector.ConnectPort(content, host.Context);
            node = new ModelNode2(0, port);
            // With this subscription, an update on the port ends the insertion through
            // OnPortUpdated.
            port.Updated += OnPortUpdated;
            shapes.Add(node);
            host.AddItems(shapes);
            audienceAreas.IsSelected = false;
        }

        void OnPortUpdated()
        {
            // Clears the view flag before leaving, which OnEndInsertReceiver on its own does not
            // do.
            viewState.IsInsertingReceiver = false;
            OnEndInsertReceiver();
        }

        public override void OnEndInsertReceiver()
        {
            Leave(states.Left);
        }

        public override void OnSelectedVenueItemChanged()
        {
            // Handled like a port update, so the flag is cleared and the state goes Left.
            OnPortUpdated();
        }

        public override void OnStartInsertAudienceArea()
        {
            viewState.IsInsertingReceiver = false;
            Leave(states.Center);
        }

        void Leave(EditorState next)
        {
            chart.RemoveElements(Enumerable.Repeat(element.Frame, 1));
            host.RemoveItems(Enumerable.Repeat(node.Surface, 1));
            // Without unsubscribing, a later update on this port would trigger another transition
            // after the state had been left.
            port.Updated -= OnPortUpdated;
            TransitionTo(next);
        }
    }
}
