/*
 * A min/max pair, starting at 0 and 1, that raises MinChanged or MaxChanged only when the value
 * actually changes. Neither setter checks the other value, so MinX may be set above MaxX.
 */
using System;
namespace LineArrayPlugin
{
    internal class ScaleSettings : IRangeReadOnly
    {
        private double minX;
        
        private double maxX = 1d;
        
        public double MinX
        {
            get
            {
                return this.minX;
            }
            set
            {
                // Exact double comparison; assigning the same value raises nothing.
                if (this.minX == value)
                {
                    return;
                }
                this.minX = value;
                this.OnMinChanged();
            }
        }
        
        public double MaxX
        {
            get
            {
                return this.maxX;
            }
            set
            {
                if (this.maxX == value)
                {
                    return;
                }
                this.maxX = value;
                this.OnMaxChanged();
            }
        }
        
        /// <summary>
        /// Copying to a local keeps the null check and the call on the same delegate.
        /// </summary>
        private void OnMinChanged()
        {
            System.Action handler = this.MinChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        private void OnMaxChanged()
        {
            System.Action handler = this.MaxChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        public event System.Action MinChanged;
        
        public event System.Action MaxChanged;
    }
}
