/*
 * Holds the two grid spacings, both starting at 1, and raises a separate event when either one
 * changes.
 */
using System;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
    [Export]
    internal class GridSpacing : IOffsetSettings
    {
        private double offsetX = 1d;

        private double offsetY = 1d;
        
        public double OffsetX
        {
            get
            {
                return this.offsetX;
            }
            set
            {
                // The exact equality check comes first, so rewriting the current value raises no
                // event.
                if (this.offsetX == value)
                {
                    return;
                }
                // Zero and negative spacings throw and leave the old value in place.
                if (value <= 0d)
                {
                    throw new System.ArgumentException();
                }
                this.offsetX = value;
                this.OnOffsetXChanged();
            }
        }
        
        public double OffsetY
        {
            get
            {
                return this.offsetY;
            }
            set
            {
                if (this.offsetY == value)
                {
                    return;
                }
                if (value <= 0d)
                {
                    throw new System.ArgumentException();
                }
                this.offsetY = value;
                this.OnOffsetYChanged();
            }
        }
        
        /// <summary>
        /// The local copy guards against the handler list emptying between the check and the call.
        /// </summary>
        private void OnOffsetXChanged()
        {
            System.Action handler = this.OffsetXChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        private void OnOffsetYChanged()
        {
            System.Action handler = this.OffsetYChanged;
            if (handler != null)
            {
                handler();
            }
        }
        
        public event System.Action OffsetXChanged;
        
        public event System.Action OffsetYChanged;
    }
}
