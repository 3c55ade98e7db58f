/*
 * Keeps the box settings in step with the spacings and the visible area. On any spacing or
 * position change, it copies the spacings across and recomputes which whole grid indices cover the
 * visible rectangle.
 */
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
    [Export]
    internal class GridRangeUpdater : IGridRangeSync
    {
        private readonly IOffsetSettings offsetSettings;
        
        private readonly IPositionHolder positionHolder;
        
        private readonly IBoxSettings boxSettings;
        
        public GridRangeUpdater(IOffsetSettings offsetSettings, IPositionHolder positionHolder, IBoxSettings boxSettings)
        {
            this.offsetSettings = offsetSettings;
            this.offsetSettings.OffsetXChanged += new System.Action(this.UpdateRange);
            this.offsetSettings.OffsetYChanged += new System.Action(this.UpdateRange);
            this.positionHolder = positionHolder;
            this.positionHolder.Position.Changed += new System.Action(this.UpdateRange);
            this.boxSettings = boxSettings;
            this.UpdateRange();
        }
        
        private void UpdateRange()
        {
            this.boxSettings.Height = this.offsetSettings.OffsetY;
            this.boxSettings.Width = this.offsetSettings.OffsetX;
            // X indices are counted in OffsetY steps and Y indices in OffsetX steps, rounded
            // outward: Min 2.5 to Max 7.2 with step 1 gives 2 to 8.
            int firstX = (int) System.Math.Floor(this.positionHolder.Position.Min.X / this.offsetSettings.OffsetY);
            int lastX = (int) System.Math.Ceiling(this.positionHolder.Position.Max.X / this.offsetSettings.OffsetY);
            // Chooses the write order that keeps SegmentCount <= LayerCount at every step: moving
            // from 0..4 to 6..9 sets LayerCount first, and moving to -3..-1 sets SegmentCount
            // first.
            if (firstX > this.boxSettings.LayerCount)
            {
                this.boxSettings.LayerCount = lastX;
                this.boxSettings.SegmentCount = firstX;
            }
            else
            {
                this.boxSettings.SegmentCount = firstX;
                this.boxSettings.LayerCount = lastX;
            }
            int firstY = (int) System.Math.Floor(this.positionHolder.Position.Min.Y / this.offsetSettings.OffsetX);
            int lastY = (int) System.Math.Ceiling(this.positionHolder.Position.Max.Y / this.offsetSettings.OffsetX);
            // Same ordering for the row/column pair.
            if (firstY > this.boxSettings.ColumnCount)
            {
                this.boxSettings.ColumnCount = lastY;
                this.boxSettings.RowCount = firstY;
                return;
            }
            this.boxSettings.RowCount = firstY;
            this.boxSettings.ColumnCount = lastY;
        }
    }
}
