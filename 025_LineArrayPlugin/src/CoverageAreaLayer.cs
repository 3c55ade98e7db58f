/*
 * Layer for a single coverage area whose only edit handle is the hover-highlight tool. The
 * constructor validates its inputs, asks the hydrator for that tool and puts it in EditHandles. Z
 * order comes from the layer info, the layer is always visible, and each instance creates its own
 * transform, style and child list. The explicit IItemMirror members map onto the public ones, and
 * Dispose disposes the handle. The factory builds one layer per connection, sharing the highlight
 * collection, the layer info and the hydrator across all layers.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class CoverageAreaLayer : IHandlerBase, IItemMirror, IDisposable
    {
        /// <summary>
        /// Surface and Key both return the same Transform instance.
        /// </summary>
        FrameInfo IItemMirror.Surface => Transform;

        FrameInfo IItemMirror.Key => Transform;

        ParentPosition IItemMirror.ifsj => Style;

        System.Collections.Generic.ICollection<IItemMirror> IItemMirror.ifsk => Children;

        /// <summary>
        /// Adding or removing through the interface event goes to Refreshed, so subscribers from
        /// either side share one invocation list.
        /// </summary>
        event System.Action<IItemMirror> IItemMirror.qekf
        {
            add { Refreshed += value; }
            remove { Refreshed -= value; }
        }

        /// <summary>
        /// Kept apart from _editHandles because EditHandles hands out that mutable list; Dispose
        /// still reaches the handle if callers change the list.
        /// </summary>
        private readonly IDragTool _editHandle;
        private readonly IChannelIndices _layerInfo;
        private readonly List<ITool> _editHandles = new List<ITool>();
        private readonly List<IItemMirror> _children = new List<IItemMirror>();
        private readonly FrameInfo _transform = new FrameInfo();
        private readonly ParentPosition _style = new ParentPosition();

        /// <summary>
        /// The coverage area is not stored; it is passed only to the hydrator.
        /// </summary>
        public CoverageAreaLayer(IConnection coverageArea, IObjectCollection highlightedCoverageArea, IChannelIndices layerInfo, IHydrator coverageAreaEditHanndleFactory)
        {
            if (coverageArea == null)
            {
                throw new ArgumentNullException("coverageArea");
            }

            if (highlightedCoverageArea == null)
            {
                throw new ArgumentNullException("highlightedCoverageArea");
            }

            if (layerInfo == null)
            {
                throw new ArgumentNullException("layerInfo");
            }

            if (coverageAreaEditHanndleFactory == null)
            {
                throw new ArgumentNullException("coverageAreaEditHanndleFactory");
            }

            _layerInfo = layerInfo;

            _editHandle = coverageAreaEditHanndleFactory.Hydrate(coverageArea, highlightedCoverageArea);
            _editHandles.Add(_editHandle);
        }

        #region Implementation of IItemMirror

        public event Action<IItemMirror> Refreshed;

        public event Action<IItemMirror> Selected;

        public event Action<IItemMirror> Hovered;

        public event Action<IItemMirror> Pressed;

        public event Action<IItemMirror> Released;

        public event Action<IItemMirror, ICollection<IItemMirror>> ChildrenAdded;

        public event Action<IItemMirror, ICollection<IItemMirror>> ChildrenRemoved;

        #endregion

        #region Implementation of IHandlerBase

        public FrameInfo Transform
        {
            get { return _transform; }
        }

        public int ZIndex
        {
            // Read on each access, so ZIndex follows later changes to the layer info.
            get { return _layerInfo.Index06; }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        public ICollection<ITool> EditHandles
        {
            get { return _editHandles; }
        }

        public ParentPosition Style
        {
            get { return _style; }
        }

        public ICollection<IItemMirror> Children
        {
            get { return _children; }
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Only the edit handle is disposed, which in turn disposes its shape.
            _editHandle.Dispose();
        }

        #endregion
    }

    internal class CoverageAreaLayerFactory : IAccumulator<IConnection>
    {
        private readonly IObjectCollection _highlightedCoverageArea;
        private readonly IChannelIndices _layerInfo;
        private readonly IHydrator _editHandleFactory;

        public CoverageAreaLayerFactory(IObjectCollection highlightedCoverageArea, IChannelIndices layerInfo, IHydrator coverageAreaEditHanndleFactory)
        {
            _highlightedCoverageArea = highlightedCoverageArea;
            _layerInfo = layerInfo;
            _editHandleFactory = coverageAreaEditHanndleFactory;
        }
        public IHandlerBase Accumulate(IConnection coverageArea)
        {
            // Builds a new layer per connection that shares this factory's collection, layer info
            // and hydrator.
            return new CoverageAreaLayer(coverageArea, _highlightedCoverageArea, _layerInfo, _editHandleFactory);
        }

    }
}
