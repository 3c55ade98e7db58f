/*
 * Places a handle at Factor times Skew from a base point along Direction and keeps it there as
 * inputs change. Every setter stores its value and then recomputes the coordinate or coordinates
 * that depend on it, reading the direction field directly.
 */
namespace LineArrayPlugin
{
    /// <summary>
    /// Like ScaledHandle, but the distance from the base point is Skew: X = BaseX + Factor * Skew *
    /// Direction.Cosine, and Y likewise with Sine.
    /// </summary>
    class SkewedHandle : DragHandle
    {
        private double baseX;
        private double baseY;
        private double skew;
        private Angle2 direction;
        private double factor;

        /// <summary>
        /// Same two-step placement as ScaledHandle: the base constructor uses Skew without Factor,
        /// then the Direction setter applies Factor. Example: base (0, 0), skew 2, Cosine 1, Sine 0
        /// and Factor 3 start at (2, 0) and end at (6, 0).
        /// </summary>
        public SkewedHandle(double baseX, double baseY, double skew, Angle2 direction, double factor, ShapeElement element, bool isLocked)
            : base(baseX + skew * direction.Cosine, baseY + skew * direction.Sine, DisplayMode.rwkj, element, isLocked)
        {
            this.baseX = baseX;
            this.baseY = baseY;
            this.skew = skew;
            this.factor = factor;
            this.Direction = direction;
        }

        /// <summary>
        /// X depends only on BaseX, so this setter leaves Y alone.
        /// </summary>
        public double BaseX
        {
            get
            {
                return baseX;
            }
            set
            {
                baseX = value;
                this.X = baseX + (factor * skew * direction.Cosine);
            }
        }

        public double BaseY
        {
            get
            {
                return baseY;
            }
            set
            {
                baseY = value;
                this.Y = baseY + (factor * skew * direction.Sine);
            }
        }

        /// <summary>
        /// Example: base (1, 1), Factor 0.5, Skew 4, Cosine 0 and Sine 1 put the handle at (1, 3).
        /// </summary>
        public double Skew
        {
            get
            {
                return skew;
            }
            set
            {
                skew = value;
                this.X = baseX + (factor * skew * direction.Cosine);
                this.Y = baseY + (factor * skew * direction.Sine);
            }
        }

        public Angle2 Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                this.X = baseX + (factor * skew * direction.Cosine);
                this.Y = baseY + (factor * skew * direction.Sine);
            }
        }

        /// <summary>
        /// A Factor of 0 puts the handle on the base point.
        /// </summary>
        public double Factor
        {
            get
            {
                return factor;
            }
            set
            {
                factor = value;
                this.X = baseX + (factor * skew * direction.Cosine);
                this.Y = baseY + (factor * skew * direction.Sine);
            }
        }
    }
}
