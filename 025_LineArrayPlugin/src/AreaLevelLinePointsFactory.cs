/*
 * Wires per-item point generation together. AreaLevelLinePointsFactory holds the shared projection
 * plane, resolution setting and profile factory, and builds an AreaLevelLinePoints for any item it
 * is given. AreaLevelLineCollection mirrors an item collection through SyncCollection and keeps a
 * dictionary from each item to its point source. Its add and remove callbacks attach and detach
 * the per-source change handler, and Members flattens all points. The two exported classes build a
 * GridSink around the held channel holder and a new GridResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    internal class AreaLevelLinePointsFactory : IGroupProvider
    {
        private readonly IExtentSource _projectionPlane;
        private readonly IMeasurement _mappingResolutionSettings;
        private readonly IChildFactory _audienceAreaProfileFactory;

        public AreaLevelLinePointsFactory(IExtentSource projectionPlane, IMeasurement mappingResolutionSettings, IChildFactory audienceAreaProfileFactory)
        {
            _projectionPlane = projectionPlane;
            _mappingResolutionSettings = mappingResolutionSettings;
            _audienceAreaProfileFactory = audienceAreaProfileFactory;
        }

        /// <summary>
        /// Builds a new source on each call with no caching; each source creates its own monitor
        /// and subscribes to it.
        /// </summary>
        public IGroupSource GetGroup(IEditableItem audienceArea)
        {
            return new AreaLevelLinePoints(audienceArea, _audienceAreaProfileFactory, _projectionPlane, _mappingResolutionSettings);
        }
    }

    internal class AreaLevelLineCollection : IGroupSet
    {
        private readonly IGroupProvider _pointsFactory;
        private SyncCollection<IEditableItem> _audienceAreas;
        /// <summary>
        /// Holds one source per item. Adding an item twice throws ArgumentException from Add, and
        /// removing an unknown item throws KeyNotFoundException from the indexer.
        /// </summary>
        private readonly Dictionary<IEditableItem, IGroupSource> _points = new Dictionary<IEditableItem, IGroupSource>();

        public event Action Updated
        {
            add { _updated += value; }
            remove { _updated -= value; }
        }
        private Action _updated;

        public AreaLevelLineCollection(IItemCollection2<IEditableItem> audienceAreas, IGroupProvider areaLevelLinePointsFactory)
        {
            Assert(audienceAreas, areaLevelLinePointsFactory);
            _pointsFactory = areaLevelLinePointsFactory;
            // SyncCollection calls back on each add and removal, and the Action it passes there is
            // what gets attached to each source's Changed.
            _audienceAreas = new SyncCollection<IEditableItem>(audienceAreas, OnVisitItemAdded, OnVisitItemRemoved);
            _audienceAreas.CollectionChanged += OnVisitorCollectionChanged;
        }

        /// <summary>
        /// Detaches the same delegate before dropping the entry, so a removed source's later
        /// Changed no longer reaches this collection.
        /// </summary>
        void OnVisitItemRemoved(IEditableItem item, Action updated)
        {
            _points[item].Changed -= updated;
            _points.Remove(item);
        }

        /// <summary>
        /// The source computes its points inside GetGroup, before the handler is attached, so that
        /// first Changed is not forwarded.
        /// </summary>
        void OnVisitItemAdded(IEditableItem item, Action updated)
        {
            var p = _pointsFactory.GetGroup(item);
            p.Changed += updated;
            _points.Add(item, p);
        }

        public IEnumerable<IDeviceInfo> Members
        {
            // Evaluated lazily on every enumeration, so it reflects the current dictionary and
            // each source's current list; changing either mid-enumeration makes the enumerator
            // throw.
            get { return _points.Values.SelectMany(p => p.Items); }
        }

        #region guards

        private static void Assert(IItemCollection2<IEditableItem> audienceAreas, IGroupProvider areaLevelLinePointsFactory)
        {
            if (audienceAreas == null)
            {
                throw new System.ArgumentNullException("audienceAreas");
            }

            if (areaLevelLinePointsFactory == null)
            {
                throw new System.ArgumentNullException("areaLevelLinePointsFactory");
            }
        }

         #endregion

        /// <summary>
        /// Forwards any change of the mirrored collection as Updated.
        /// </summary>
        private void OnVisitorCollectionChanged()
        {
            EventHelper.Raise(_updated);
        }
    }

    [Export]
    internal class LinkedDataObjectFactory : IChannelMerger
    {
        private readonly IChannelHolder _commandFactory;

        public LinkedDataObjectFactory(IChannelHolder commandFactory)
        {
            _commandFactory = commandFactory;
        }

        #region Implementation of IChannelMerger

        /// <summary>
        /// Builds a new GridSink per call from the reader, the held channel holder and the data.
        /// </summary>
        public IDataObjectLink MergeChannels(IChannelReader selectedDataObjectContext, IChannelData toBeScaledDataObject)
        {
            return new GridSink(selectedDataObjectContext, _commandFactory, toBeScaledDataObject);
        }

        #endregion
    }

    [Export]
    internal class EmptyDataObjectProvider : IChannelSource
    {
        #region Implementation of IChannelSource

        public IChannelData GetChannels()
        {
            return new GridResult();
        }

        #endregion
    }
}
