/*
 * Tree node that places a view item in the extent: its anchor is the owner's origin mapped to
 * world space and then projected through the extent source's current extent. The position is
 * computed at construction and again whenever the owner moves or the extent is resized, and each
 * time Refreshed is raised. Its only behavior is an ObjectDragMode that receives this node's own
 * state object, so the tool and the node share one anchor. The explicit interface members map
 * Surface and Key to Layout, ifsj to State, ifsk to Children and qekf to Refreshed.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class ViewNode : IItemMirror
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

        private readonly FrameInfo layout = new FrameInfo();
        private readonly IPlacedItem placedItem;
        private readonly IExtentSource extentSource;
        private readonly ParentPosition state = new ParentPosition();
        private readonly System.Collections.Generic.List<ITool> behaviors = new System.Collections.Generic.List<ITool>();
        private readonly System.Collections.Generic.List<IItemMirror> children = new System.Collections.Generic.List<IItemMirror>();
        private readonly int depth;


        internal ViewNode(IPlacedItem item, IExtentSource source, IChannelIndices indices, IStepControl stepControl, ElementOptions options, IDataReader dataReader, IHitTester hitTester, IItemCollection2<IItemContainer> containers, IObjectCollection objects, ISlider slider)
        {
            // Captured once, unlike ModelNode, which reads its depth from the indices on each
            // access.
            depth = indices.Index01;
            placedItem = item;
            extentSource = source;
            behaviors.Add(new ObjectDragMode(state, placedItem, extentSource, stepControl, options, dataReader, hitTester, containers, objects, slider));
            // Computes the first anchor before subscribing, so the state is set even if neither
            // event ever fires.
            UpdatePosition();
            placedItem.Owner.Moved += UpdatePosition;
            extentSource.Resized += UpdatePosition;
        }


        public FrameInfo Layout => layout;

        public int Depth => depth;

        public bool IsLoaded => true;

        public ParentPosition State => state;

        public System.Collections.Generic.ICollection<IItemMirror> Children => children;

        public System.Collections.Generic.ICollection<ITool> Behaviors => behaviors;


        public event System.Action<IItemMirror, System.Collections.Generic.ICollection<IItemMirror>> ChildrenAdded;


        public event System.Action<IItemMirror, System.Collections.Generic.ICollection<IItemMirror>> ChildrenRemoved;


        public event System.Action<IItemMirror> Refreshed;


        public event System.Action<IItemMirror> Expanded;


        public event System.Action<IItemMirror> Collapsed;


        public event System.Action<IItemMirror> Selected;


        public event System.Action<IItemMirror> Activated;


        private void UpdatePosition()
        {
            // Order matters: the local origin goes to world space through the owner, then from
            // world space into extent coordinates.
            var position = extentSource.Extent.Project(placedItem.Owner.ToWorld(IPosition.Origin()));
            state.Anchor.Value = position;
            EventHelper.Raise(Refreshed, this);
        }
    }
}
