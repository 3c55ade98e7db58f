/*
 * Computes a rounded grid spacing from the view scale and writes it into the offset settings
 * whenever the tick set or either scale axis changes; the X scale feeds OffsetY and the Y scale
 * feeds OffsetX. Each update is gated on the running flag. Start turns the flag on and
 * recalculates at once, while Stop only clears it and leaves the last spacing in place.
 */
using System.ComponentModel.Composition;
using System.Linq;
namespace LineArrayPlugin
{
    [Export]
    internal class AutoSpacingController : IScanner
    {
        private readonly IMeasurementSet tickSource;
        
        private readonly IPoint2D viewScale;
        
        private readonly IOffsetSettings offsetSettings;
        
        private bool running;
        
        public AutoSpacingController(IMeasurementSet tickSource, IPoint2D viewScale, IOffsetSettings offsetSettings)
        {
            this.tickSource = tickSource;
            tickSource.Changed += new System.Action(this.OnTicksChanged);
            this.viewScale = viewScale;
            viewScale.XChanged += new System.Action(this.UpdateHorizontal);
            viewScale.YChanged += new System.Action(this.UpdateVertical);
            this.offsetSettings = offsetSettings;
            // running is still false here, so this call writes nothing; the first spacing comes
            // from Start.
            this.UpdateAll();
        }
        
        public void Start()
        {
            if (!this.running)
            {
                this.running = true;
                this.UpdateAll();
            }
        }
        
        public void Stop()
        {
            this.running = false;
        }
        
        private void OnTicksChanged()
        {
            this.UpdateAll();
        }
        
        private void UpdateAll()
        {
            this.UpdateHorizontal();
            this.UpdateVertical();
        }
        
        private void UpdateHorizontal()
        {
            if (!this.running)
            {
                return;
            }
            double spacing = this.GetNiceSpacing(this.viewScale.X);
            this.offsetSettings.OffsetY = spacing;
        }
        
        private void UpdateVertical()
        {
            if (!this.running)
            {
                return;
            }
            double spacing = this.GetNiceSpacing(this.viewScale.Y);
            this.offsetSettings.OffsetX = spacing;
        }
        
        /// <summary>
        /// Scales the tick maximum by the axis scale, then rounds it up to the first tick value
        /// that, times a power of the last tick value, is large enough. With values 1, 2, 5, 10,
        /// Min 1 and Max 0.005, a scale of 300 gives target 1.5, exponent ceil(log10 1.5 - 1) = 0,
        /// and the first value at least 1.5 is 2, so the result is 2.
        /// </summary>
        private double GetNiceSpacing(double scale)
        {
            double target = scale * this.tickSource.Max;
            // The last tick value is the logarithm base, so Values must be non-empty and end with
            // that base.
            double logBase = this.tickSource.Values.Last <double>();
            double exponent = System.Math.Ceiling(System.Math.Log(target / this.tickSource.Min, logBase) - System.Math.Log(this.tickSource.Values.Last<double>(), logBase));
            // Stays -1 if no tick value qualifies, which makes the result negative.
            double step = -1d;
            foreach (double value in this.tickSource.Values)
            {
                if (value * System.Math.Pow(logBase, exponent) >= target / this.tickSource.Min)
                {
                    step = value;
                    break;
                }
            }
            return this.tickSource.Min * step * System.Math.Pow(logBase, exponent);
        }
    }
}
