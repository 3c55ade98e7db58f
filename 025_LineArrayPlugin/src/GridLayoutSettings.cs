/*
 * Stores a grid cell size and two index ranges, validating each write and raising an event only
 * when a value really changes. Width and Height must stay positive. RowCount may not exceed
 * ColumnCount, and SegmentCount may not exceed LayerCount; each is checked against the other's
 * current value, so callers must order their writes. The events are wired crosswise: Width raises
 * HeightChanged, Height raises WidthChanged, RowCount raises SegmentsChanged, ColumnCount raises
 * LayersChanged, SegmentCount raises RowsChanged and LayerCount raises ColumnsChanged.
 */
using System;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
    [Export]
    internal class GridLayoutSettings : IBoxSettings
    {
        private double width;
        
        private double height;
        
        private int rowCount;
        
        private int columnCount;
        
        private int segmentCount;
        
        private int layerCount;
        
        /// <summary>
        /// Starts at unit size with all four bounds at zero, which satisfies both ordering rules.
        /// </summary>
        public GridLayoutSettings()
        {
            this.width = 1d;
            this.height = 1d;
            this.rowCount = 0;
            this.columnCount = 0;
            this.segmentCount = 0;
            this.layerCount = 0;
        }
        
        public double Width
        {
            get
            {
                return this.width;
            }
            set
            {
                // Zero or a negative value throws before anything changes; the old value is kept.
                if (value <= 0d)
                {
                    throw new System.ArgumentException("VerticalSpacing must be positive.");
                }
                // An equal value is ignored, so no event fires.
                if (value != this.width)
                {
                    this.width = value;
                    this.OnHeightChanged();
                }
            }
        }
        
        public double Height
        {
            get
            {
                return this.height;
            }
            set
            {
                if (value <= 0d)
                {
                    throw new System.ArgumentException("HorizontalSpacing must be positive.");
                }
                if (value != this.height)
                {
                    this.height = value;
                    this.OnWidthChanged();
                }
            }
        }
        
        public int RowCount
        {
            get
            {
                return this.rowCount;
            }
            set
            {
                // Checked against the current ColumnCount, so raising both bounds needs
                // ColumnCount first: going from 0..0 to 3..5 throws if RowCount = 3 comes first,
                // but works as ColumnCount = 5 then RowCount = 3.
                if (value > this.columnCount)
                {
                    throw new System.ArgumentException("VerticalRequiredMin must not be greater than VerticalRequiredMax.");
                }
                if (value != this.rowCount)
                {
                    this.rowCount = value;
                    this.OnSegmentsChanged();
                }
            }
        }
        
        public int ColumnCount
        {
            get
            {
                return this.columnCount;
            }
            set
            {
                // Mirrors RowCount: lowering both bounds below the current RowCount needs RowCount
                // first.
                if (value < this.rowCount)
                {
                    throw new System.ArgumentException("VerticalRequiredMax must not be smaller than VerticalRequiredMin.");
                }
                if (value != this.columnCount)
                {
                    this.columnCount = value;
                    this.OnLayersChanged();
                }
            }
        }
        
        public int SegmentCount
        {
            get
            {
                return this.segmentCount;
            }
            set
            {
                // Same rule for the segment/layer pair: LayerCount must already be at least the
                // new value.
                if (value > this.layerCount)
                {
                    throw new System.ArgumentException("HorizontalRequiredMin must not be greater than HorizontalRequiredMax.");
                }
                if (value != this.segmentCount)
                {
                    this.segmentCount = value;
                    this.OnRowsChanged();
                }
            }
        }
        
        public int LayerCount
        {
            get
            {
                return this.layerCount;
            }
            set
            {
                // LayerCount may not drop below the current SegmentCount.
                if (value < this.segmentCount)
                {
                    throw new System.ArgumentException("HorizontalRequiredMax must not be smaller than HorizontalRequiredMin.");
                }
                if (value != this.layerCount)
                {
                    this.layerCount = value;
                    this.OnColumnsChanged();
                }
            }
        }
        
        public event System.Action WidthChanged;
        
        public event System.Action HeightChanged;
        
        public event System.Action RowsChanged;
        
        public event System.Action ColumnsChanged;
        
        public event System.Action SegmentsChanged;
        
        public event System.Action LayersChanged;
        
        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void OnWidthChanged()
        {
            System.Action handler = this.WidthChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        private void OnHeightChanged()
        {
            System.Action handler = this.HeightChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        private void OnRowsChanged()
        {
            System.Action handler = this.RowsChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        private void OnColumnsChanged()
        {
            System.Action handler = this.ColumnsChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        private void OnSegmentsChanged()
        {
            System.Action handler = this.SegmentsChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        private void OnLayersChanged()
        {
            System.Action handler = this.LayersChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
