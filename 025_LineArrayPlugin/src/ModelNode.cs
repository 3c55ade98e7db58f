/*
 * Mirrors a content item as a tree node whose anchor follows the item's position. The constructor
 * subscribes to the item's Changed event and asks the path factory for a tool built from the item,
 * which it keeps as the only entry in Behaviors. It then copies the initial position in. Every
 * later change repeats that copy into State.Anchor and raises Refreshed. The explicit interface
 * members route Surface and Key to the same Layout, ifsj to State, ifsk to Children and qekf
 * subscriptions to Refreshed.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class ModelNode : IItemMirror
    {
        FrameInfo IItemMirror.Surface => Layout;

        FrameInfo IItemMirror.Key => Layout;

        ParentPosition IItemMirror.ifsj => State;

        System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Children;

        event System.Action<IItemMirror> IItemMirror.qekf
        {
            add { Refreshed += value; }
            remove { Refreshed -= value; }
        }

        private readonly IContentItem item;
        private readonly IChannelIndices indices;
        private readonly System.Collections.Generic.List<ITool> behaviors = new System.Collections.Generic.List<ITool>();
        private readonly ParentPosition state = new ParentPosition();
        private readonly System.Collections.Generic.List<IItemMirror> children = new System.Collections.Generic.List<IItemMirror>();
        private FrameInfo layout = new FrameInfo();


        public ModelNode(IContentItem item, IChannelIndices indices, IPathFactoryFor pathFactory)
        {
            this.item = item;
            this.item.Changed += OnItemChanged;
            this.indices = indices;
            // Any IPathFactoryFor works here; ReportIssueFactory, for one, returns a
            // ReportIssueCommand bound to this item.
            var tool = pathFactory.CreatePathFor(this.item);
            behaviors.Add(tool);
            // Runs last, so the anchor already holds the item's position when the constructor
            // returns.
            UpdatePosition();
        }


        private void OnItemChanged()
        {
            UpdatePosition();
        }


        private void UpdatePosition()
        {
            State.Anchor.Value = item.Position;
            EventHelper.Raise(Refreshed, this);
        }


        public System.Collections.Generic.ICollection<IItemMirror> Children => children;

        public event System.Action<IItemMirror, System.Collections.Generic.ICollection<IItemMirror>> ChildrenAdded;


        public event System.Action<IItemMirror, System.Collections.Generic.ICollection<IItemMirror>> ChildrenRemoved;


        public ParentPosition State => state;

        public event System.Action<IItemMirror> Refreshed;


        public System.Collections.Generic.ICollection<ITool> Behaviors => behaviors;

        public event System.Action<IItemMirror> Expanded;


        public bool IsLoaded => true;

        public event System.Action<IItemMirror> Collapsed;


        public FrameInfo Layout => layout;

        /// <summary>
        /// Read from the indices on every access, so it follows later changes to Index02.
        /// </summary>
        public int Depth => indices.Index02;

        public event System.Action<IItemMirror> Selected;


        public event System.Action<IItemMirror> Activated;
    }
}
