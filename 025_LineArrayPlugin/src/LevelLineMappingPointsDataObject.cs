using Geometry;
using S4.ObjectModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// Mapping points data object whose target points are the members of a group set.
    /// </summary>
    internal class LevelLineMappingPointsDataObject : DataObject2, IChannelData, IDataSource
    {
        private readonly IGroupSet levelLinePoints;
        private readonly GuiFramework guiFramework;
        /// <summary>
        /// Null means the members are read again on the next access.
        /// </summary>
        private IList<IDeviceInfo> cachedItems;

        public LevelLineMappingPointsDataObject(IGroupSet levelLinePoints, GuiFramework guiFramework)
            : base(DataObjectType.MappingPoints)
        {
            this.levelLinePoints = levelLinePoints;
            this.guiFramework = guiFramework;
            // Member changes of the group set drop the cache and raise Updated.
            this.levelLinePoints.Updated += OnLevelLinePointsUpdated;
            // Updated must stay non-null, because OnLevelLinePointsUpdated calls it unchecked.
            Updated = NotifyUpdated;
        }

        private void OnLevelLinePointsUpdated()
        {
            cachedItems = null;
            Updated();
        }

        /// <summary>
        /// Gets the target points.
        /// </summary>
        /// <value>Value corresponding of the target points.</value>
        public IList<IDeviceInfo> Items
        {
            get
            {
                var items = cachedItems;
                if (items == null)
                {
                    // The members are read on the GUI thread through the framework.
                    items = guiFramework.Invoke<List<IDeviceInfo>>(ReadLevelLinePoints);
                }

                cachedItems = items;
                return items;
            }

            set
            {
                // Points come only from the group set; setting them is not supported.
                throw new NotSupportedException();
            }
        }

        public void BeginUpdate()
        {
            xerg();
        }

        /// <summary>Drops the points read, so they are read again from the group set.</summary>
        public void Clear()
        {
            cachedItems = null;
        }

        public void NotifyChanged()
        {
            Updated();
        }

        public Rectangle2 Position
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets or sets the updated method.
        /// </summary>
        /// <value>The update method.</value>
        public Action Updated { get; set; }

        private List<IDeviceInfo> ReadLevelLinePoints()
        {
            return levelLinePoints.Members.ToList();
        }
    }
}
