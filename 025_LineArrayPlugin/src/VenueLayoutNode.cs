/*
 * Presents an item container as a node. For each editable system in the container it asks the path
 * provider for a primary, a secondary and a tertiary tool and keeps them in Items, and it holds
 * one child resolved from the whole container. The constructor subscribes to the container's add
 * and remove events before loading the systems already present. Items then tracks the container
 * until Dispose unsubscribes and disposes the drag tools. The explicit IItemMirror members map to
 * Surface, Selection, Children and the Activated event.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class VenueLayoutNode : IHandlerBase, IItemMirror, IDisposable
    {
        FrameInfo IItemMirror.Key => Surface;

        ParentPosition IItemMirror.ifsj => Selection;

        System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Children;

        event System.Action<IItemMirror> IItemMirror.qekf
        {
            add { Activated += value; }
            remove { Activated -= value; }
        }

        readonly IItemContainer container;
        readonly IPathResolver pathResolver;
        readonly IPathProvider pathProvider;
        readonly IChannelIndices channelIndices;
        /// <summary>
        /// Records which three tools belong to each system so that RemoveSystem takes out exactly
        /// those. Adding a system that is already present throws, and so does removing one that was
        /// never added.
        /// </summary>
        readonly Dictionary<IEditableItem, List<ITool>> toolsBySystem = new Dictionary<IEditableItem, List<ITool>>();
        readonly List<IItemMirror> children = new List<IItemMirror>();
        /// <summary>
        /// A set, so a tool instance returned for two systems is stored once, and removing either
        /// system drops it.
        /// </summary>
        readonly HashSet<ITool> items = new HashSet<ITool>();
        readonly FrameInfo surface = new FrameInfo();
        readonly ParentPosition selection = new ParentPosition();

        public VenueLayoutNode(IItemContainer source, IChannelIndices style, IPathProvider collapsedFactory, IPathResolver expandedFactory)
        {
            container = source;
            container.ItemsAdded += OnItemsAdded;
            container.ItemsRemoved += OnItemsRemoved;
            channelIndices = style;
            pathProvider = collapsedFactory;
            pathResolver = expandedFactory;

            AddExistingSystems();
            AddChild();
        }

        public FrameInfo Surface
        {
            get { return surface; }
        }

        /// <summary>
        /// Reads Index01 from the channel indices passed in as style, so the value follows that
        /// object.
        /// </summary>
        public int Capacity
        {
            get { return channelIndices.Index01; }
        }

        public System.Collections.Generic.ICollection<IItemMirror> Children
        {
            get { return children; }
        }

        public ParentPosition Selection
        {
            get { return selection; }
        }

        public ICollection<ITool> Items
        {
            get { return items; }
        }

        public bool IsEditable
        {
            get { return true; }
        }

        public event Action<IItemMirror, ICollection<IItemMirror>> ChildrenAdded;

        public event Action<IItemMirror, ICollection<IItemMirror>> ChildrenRemoved;

        public event Action<IItemMirror> Activated;

        public event Action<IItemMirror> Deactivated;

        public event Action<IItemMirror> Shown;

        public event Action<IItemMirror> Hidden;

        public event Action<IItemMirror> Disposing;

        public void Dispose()
        {
            container.ItemsAdded -= OnItemsAdded;
            container.ItemsRemoved -= OnItemsRemoved;

            // Only tools that implement IDragTool are disposed; other tools stay in the set as
            // they are.
            foreach (IDragTool item in items.OfType<IDragTool>())
                item.Dispose();
        }

        void OnItemsAdded(IEnumerable<IEditableItem> added)
        {
            foreach (IEditableItem system in added)
            {
                AddSystem(system);
            }
        }

        void OnItemsRemoved(IEnumerable<IEditableItem> removed)
        {
            foreach (IEditableItem system in removed)
            {
                RemoveSystem(system);
            }
        }

        /// <summary>
        /// Called once in the constructor, so Children holds a single entry for the container as a
        /// whole.
        /// </summary>
        void AddChild()
        {
            children.Add(pathResolver.ResolvePath(container));
        }

        void AddExistingSystems()
        {
            foreach (IEditableItem system in container.Children)
                AddSystem(system);
        }

        void AddSystem(IEditableItem system)
        {
            // For example, a container with two systems yields six tools in Items, three per
            // system.
            List<ITool> controls = new List<ITool> { pathProvider.GetPrimaryPath(system), pathProvider.GetSecondaryPath(system), pathProvider.GetTertiaryPath(system) };
            toolsBySystem.Add(system, controls);

            foreach (ITool control in controls)
                items.Add(control);
        }

        void RemoveSystem(IEditableItem system)
        {
            List<ITool> controls = toolsBySystem[system];
            toolsBySystem.Remove(system);

            foreach (ITool control in controls)
                items.Remove(control);
        }
    }
}
