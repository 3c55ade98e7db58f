/*
 * Supplies the tick data used by AutoSpacingController: the step values 1, 2, 5 and 10, a fixed
 * Max of 0.005, and a Min tied to the record's length unit. Changed is raised whenever a unit
 * change alters Min.
 */
using System;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
    [Export]
    internal class NiceTickSource : IMeasurementSet
    {
        private IRecordHolder recordHolder;
        
        private double min = 1d;
        
        /// <summary>
        /// Must stay ascending and end with the base, since the first large-enough value is picked
        /// and the last is used as the logarithm base.
        /// </summary>
        private System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>
        {
            1d,
            2d,
            5d,
            10d
        };
        
        private double max = 0.005;
        
        public NiceTickSource(IRecordHolder recordHolder)
        {
            this.recordHolder = recordHolder;
            this.recordHolder.Record.UnitsChanged += new System.Action(this.UpdateUnitFactor);
            this.UpdateUnitFactor();
        }
        
        public double Min
        {
            get
            {
                return this.min;
            }
        }
        
        public System.Collections.Generic.IEnumerable<double> Values
        {
            get
            {
                return this.values;
            }
        }
        
        public double Max
        {
            get
            {
                return this.max;
            }
        }
        
        public event System.Action Changed;
        
        private void UpdateUnitFactor()
        {
            // Min is the reciprocal of one unit converted to length: if Convert returns 1000, Min
            // becomes 0.001.
            double factor = 1d / this.recordHolder.Record.Convert("Length", 1d);
            // An unchanged factor raises nothing; at construction a factor of 1 matches the
            // initial Min and fires no event.
            if (factor == this.min)
            {
                return;
            }
            this.min = factor;
            this.OnChanged();
        }
        
        private void OnChanged()
        {
            System.Action handler = this.Changed;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
