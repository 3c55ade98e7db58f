/*
 * Editor state that, on entry, attaches a lookup handler and a finder handler to the first section
 * whose payload matches the target value, then shows the toggle and the audience areas. A venue
 * item change moves to the Left state, and starting a receiver insert moves to the Top state. Both
 * go through Leave, which removes and disposes the handlers before the transition.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ChooseNodesState : EditorState
    {
        readonly IRectangleEdges states;
        readonly IPortLookup portLookup;
        readonly IPortFinder portFinder;
        readonly IItemCollection2<ISectionItem> sections;
        readonly IObjectCollection target;
        readonly ChildrenHost host;
        readonly IToggleA toggle;
        readonly IToggleB audienceAreas;
        IHandlerBase lookupHandler;
        IHandlerBase finderHandler;

        public ChooseNodesState(IRectangleEdges context, IPortLookup lookup, IPortFinder finder, IItemCollection2<ISectionItem> sectionItems, IObjectCollection targetObject, ChildrenHost childrenHost, IToggleA toggleItem, IToggleB areas)
        {
            states = context;
            portLookup = lookup;
            portFinder = finder;
            sections = sectionItems;
            target = targetObject;
            host = childrenHost;
            toggle = toggleItem;
            audienceAreas = areas;
        }

        public override void Enter()
        {
            IEnumerable<ISectionItem> speakers = sections.Items.Where(IsTarget);

            // With no matching section nothing is added, and the toggle and audience areas keep
            // their current state. Leave then skips cleanup because lookupHandler stays null.
            if (!speakers.Any())
                return;

            ISectionItem speaker = speakers.First();
            lookupHandler = portLookup.LookupPort(speaker);
            finderHandler = portFinder.FindPort(speaker);
            host.AddItems(new IHandlerBase[] { lookupHandler, finderHandler });
            toggle.IsChecked = true;
            audienceAreas.IsSelected = true;
        }

        public override void OnSelectedVenueItemChanged()
        {
            Leave(states.Left);
        }

        public override void OnStartInsertReceiver()
        {
            Leave(states.Top);
        }

        void Leave(EditorState next)
        {
            if (lookupHandler != null)
            {
                // Enter sets both handlers together, so checking lookupHandler alone covers
                // finderHandler. The casts below throw if either handler does not implement
                // IDisposable.
                host.RemoveItems(new FrameInfo[] { lookupHandler.Surface, finderHandler.Surface });
                ((IDisposable)lookupHandler).Dispose();
                ((IDisposable)finderHandler).Dispose();
                // Cleared so that the next Enter and Leave pair starts with no handlers left over.
                lookupHandler = null;
                finderHandler = null;
            }
            TransitionTo(next);
        }

        bool IsTarget(ISectionItem item)
        {
            return item.Payload == target.Value;
        }
    }

}
