using S4.ObjectModel.Interfaces;
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Mapping points data object is the representation of the target points of the level mapping.
    /// </summary>
    internal class MappingPointsDataObject : DataObject2, IChannelData, IDataSource
    {
        private IList<IDeviceInfo> items;

        public MappingPointsDataObject() : base(DataObjectType.MappingPoints)
        {
            items = new List<IDeviceInfo>();
            // Default notification, replaceable through ChangeNotifier; it must not be null when
            // Items is set.
            ChangeNotifier = NotifyUpdated;
        }

        /// <summary>
        /// Sets the method which is called when the target points change.
        /// </summary>
        public Action ChangeNotifier { private get; set; }

        /// <summary>
        /// Gets or sets the target points.
        /// </summary>
        /// <value>Value corresponding of the target points.</value>
        public IList<IDeviceInfo> Items
        {
            get
            {
                return items;
            }

            set
            {
                // Null is rejected before the stored list changes, so no notification is sent.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                items = value;
                ChangeNotifier();
            }
        }

        public void BeginUpdate()
        {
            xerg();
        }

        public void Clear()
        {
            items = new List<IDeviceInfo>();
        }

        public void NotifyChanged()
        {
            ChangeNotifier();
        }

        public Rectangle2 Position
        {
            get
            {
                throw new NotSupportedException("Not needed for this type of object.");
            }

            set
            {
                throw new InvalidOperationException("Area property is not relevat for this implementation of IMappingPointsDataObject.");
            }
        }
    }
}
