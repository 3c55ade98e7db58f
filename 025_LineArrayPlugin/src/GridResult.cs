/*
 * Output container for the grid calculation: Items holds the markers and Position the grid area.
 * Clear swaps in a new empty list rather than emptying the old one.
 */
using System.Collections.Generic;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    /// <summary>
    /// The points where the source is evaluated during the calculation.
    /// </summary>
    internal class GridResult : DataObjectBase, IChannelData, IChangeNotifier
    {
        public GridResult()
            : base(default(DataObjectType))
        {
        }

        public IList<BeamMarker> Items { get; set; }

        public Rectangle2 Position { get; set; }

        public void BeginUpdate()
        {
            xerg();
        }

        public void Clear()
        {
            Items = new List<BeamMarker>();
        }

        /// <summary>
        /// Explicit interface member that forwards to the base NotifyChanged.
        /// </summary>
        void IChannelData.NotifyChanged()
        {
            NotifyChanged();
        }
    }
}
