/*
 * Data object that holds at most one device point. Setting Channel builds a point with the
 * alignment fixed at construction and no owner, then assigns it through Items, which enforces
 * exactly one point and raises property changed. Reading Channel requires that a point has been
 * set. Clear empties the list without notifying. The exported factory creates objects with or
 * without an initial position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Geometry;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    internal class SinglePointDataObject : DataObject2, IChannelList
    {
        private readonly Alignment4 _dataObjectFunction;
        public SinglePointDataObject(Alignment4 dataObjectFunction = Alignment4.None) : base(DataObjectType.PointVisualization)
        {
            _dataObjectFunction = dataObjectFunction;
            _items = new List<IDeviceInfo>();
        }
        #region Implementation of IChannelData

        public IList<IDeviceInfo> Items
        {
            get { return _items; }
            // Keeps the given list itself. A one-element array passes; an empty or longer list
            // throws ArgumentException and null throws ArgumentNullException, leaving the old list
            // in place.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (value.Count() != 1)
                {
                    throw new ArgumentException("Accepts only lists with exactly one point.");
                }
                _items = value;
                InvokePropertyChanged();
            }
        }
        private IList<IDeviceInfo> _items;

        public Rectangle2 Position
        {
            // Both accessors throw, so Position must not be read or written on this type.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void BeginUpdate()
        {
            xerg();
        }

        /// <summary>Back to the state it starts in: no point until a position is set.</summary>
        public void Clear()
        {
            // Bypasses the Items setter, so the one-point check is skipped and no property change
            // is raised.
            _items = new List<IDeviceInfo>();
        }

        public void NotifyChanged()
        {
            InvokePropertyChanged();
        }

        #endregion

        #region Implementation of IChannelList

        public IPosition Channel
        {
            get
            {
                // Throws InvalidOperationException naming Position before the first set or after
                // Clear; otherwise Single relies on the setter's exactly-one rule.
                CheckHasPoints("Position");
                return _items.Single().Location.Convert();
            }

            set
            {
                // The alignment comes from the constructor and the owner is null; assigning
                // through Items raises the change notification.
                var p = new IDeviceInfo(Vector32.Convert(value), _dataObjectFunction, null);
                Items = new[] { p };
            }

        }

        private void CheckHasPoints(string propertyName)
        {
            if (!_items.Any())
            {
                throw new InvalidOperationException(string.Format("Data object is not initialized. Set position at least once before accessing {0}.", propertyName));
            }
        }

        #endregion
    }

    [Export]
    internal class SinglePointDataObjectFactory : IChannelFactory
    {
        #region Implementation of IChannelFactory

        public IChannelList CreateChannel(IPosition position, Alignment4 dataObjectFunction = Alignment4.None)
        {
            // The initializer sets Channel right after construction, so the new object already
            // holds its one point when returned.
            return new SinglePointDataObject(dataObjectFunction) { Channel = position };
        }

        public IChannelList CreateChannel(Alignment4 dataObjectFunction = Alignment4.None)
        {
            return new SinglePointDataObject(dataObjectFunction);
        }
        #endregion
    }
}
