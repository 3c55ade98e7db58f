/*
 * Keeps a handle at a computed offset from a base point and moves it whenever an input changes.
 * Each setter writes its field and then recomputes X, Y or both from the current values. As a
 * result, a position left by a drag is overwritten on the next setter call.
 */
namespace LineArrayPlugin
{
    /// <summary>
    /// A handle placed along a direction from a base point: X = BaseX + Factor * Scale *
    /// Direction.Cosine, and Y likewise with Sine. Every setter recomputes the affected coordinates.
    /// </summary>
    class ScaledHandle : DragHandle
    {
        private double baseX;
        private double baseY;
        private double scale;
        private Angle2 direction;
        private double factor;

        /// <summary>
        /// The base constructor places the handle without Factor. The Direction setter runs after
        /// every field is stored and recomputes with Factor. Example: base (1, 2), scale 4, Cosine
        /// 0, Sine 1 and Factor 0.5 start at (1, 6) and end at (1, 4). A null direction already
        /// throws in the base call.
        /// </summary>
        public ScaledHandle(double baseX, double baseY, double scale, Angle2 direction, double factor, ShapeElement element, bool isLocked)
            : base(baseX + scale * direction.Cosine, baseY + scale * direction.Sine, DisplayMode.rwkj, element, isLocked)
        {
            this.baseX = baseX;
            this.baseY = baseY;
            this.scale = scale;
            this.factor = factor;
            this.Direction = direction;
        }

        /// <summary>
        /// BaseX moves only X and BaseY only Y, since each coordinate depends on its own base.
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
                this.X = baseX + (factor * scale * this.Direction.Cosine);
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
                this.Y = baseY + (factor * scale * this.Direction.Sine);
            }
        }

        /// <summary>
        /// Example: base (0, 0), Factor 2, Scale 3, Cosine 1 and Sine 0 put the handle at (6, 0).
        /// </summary>
        public double Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
                this.X = baseX + (factor * scale * this.Direction.Cosine);
                this.Y = baseY + (factor * scale * this.Direction.Sine);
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
                this.X = baseX + (factor * scale * direction.Cosine);
                this.Y = baseY + (factor * scale * direction.Sine);
            }
        }

        public double Factor
        {
            get
            {
                return factor;
            }
            set
            {
                factor = value;
                this.X = baseX + (factor * scale * this.Direction.Cosine);
                this.Y = baseY + (factor * scale * this.Direction.Sine);
            }
        }
    }
}
