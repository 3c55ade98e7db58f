/*
 * A drag handle placed relative to a centre point. Its BeginDrag zeroes the offsets, so during a
 * drag the handle follows the pointer exactly. HasMoved turns true once the pointer leaves the
 * press point. From then on every update raises Dragging, or DragEnded on the final call, through
 * the base class's raise methods. Its cursor depends on the handle's direction from CenterX and
 * CenterY.
 */
namespace LineArrayPlugin
{
    class RotationHandle : DragHandle
    {
        private double startX;
        private double startY;
        private double lastAngle;
        private double centerX;
        private double centerY;
        private PriceTier[] tiers;

        /// <summary>
        /// Centre at the origin and no tiers.
        /// </summary>
        public RotationHandle(ShapeElement element, bool isLocked)
            : this(0.0, 0.0, new PriceTier[0], element, isLocked)
        {
        }

        public RotationHandle(double centerX, double centerY, PriceTier[] tiers, ShapeElement element, bool isLocked)
            : base(element, isLocked)
        {
            lastAngle = double.MinValue;
            this.centerX = centerX;
            this.centerY = centerY;
            this.Tiers = tiers;
            // Replaces the rwkh mode that the base constructor set.
            this.Mode = DisplayMode.rwki;
        }

        public PriceTier[] Tiers
        {
            get
            {
                return tiers;
            }
            set
            {
                tiers = value;
            }
        }

        public double CenterX
        {
            get
            {
                return centerX;
            }
            set
            {
                centerX = value;
            }
        }

        public double CenterY
        {
            get
            {
                return centerY;
            }
            set
            {
                centerY = value;
            }
        }

        public override void BeginDrag(double dragStartX, double dragStartY)
        {
            this.IsDragging = true;
            this.HasMoved = false;
            this.OffsetX = 0.0;
            this.OffsetY = 0.0;
            startX = dragStartX;
            startY = dragStartY;
        }

        /// <summary>
        /// Unlike the base method, this sets X and Y on every call. Events keep firing even when
        /// the pointer returns to the press point, as long as it left it once. The final call does
        /// not clear IsDragging.
        /// </summary>
        public override void UpdateDrag(double dragX, double dragY, bool modKeyHit, PointSnapper checkBehavior, bool dragEnd)
        {
            if (!IsDragging)
            {
                return;
            }
            double newX = dragX - OffsetX;
            double newY = dragY - OffsetY;
            if (dragX != startX || dragY != startY)
            {
                HasMoved = true;
            }
            X = newX;
            Y = newY;
            if (!dragEnd && HasMoved)
            {
                RaiseDragging(modKeyHit, checkBehavior, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
            }
            if (dragEnd && HasMoved)
            {
                RaiseDragEnded(modKeyHit, checkBehavior);
            }
        }

        /// <summary>
        /// Both branches end in this class's BeginDrag, because base.Translate calls the virtual
        /// BeginDrag; either way the given point becomes the start of a drag.
        /// </summary>
        public override void Translate(double x, double y, double radius)
        {
            double dx = X - x;
            double dy = Y - y;
            if (System.Math.Sqrt((dx * dx) + (dy * dy)) < radius && isActive)
            {
                base.Translate(x, y, radius);
                return;
            }
            BeginDrag(x, y);
        }

        /// <summary>
        /// Near an active handle the base cursor applies. Otherwise the handle's angle around the
        /// centre is rounded to 45° steps (Atan2 times 4/π). A handle straight along +X gives 0 and
        /// SizeNS, and one along +Y gives 2 and SizeWE. Step 1 or -3 gives SizeNWSE, and any other
        /// step, such as -1 or 3, gives SizeNESW.
        /// </summary>
        public override System.Windows.Forms.Cursor GetCursor(double x, double y, double radius, bool modifier)
        {
            double dx = X - x;
            double dy = Y - y;
            if (System.Math.Sqrt((dx * dx) + (dy * dy)) < radius && isActive)
            {
                return base.GetCursor(x, y, radius, modifier);
            }
            double d = System.Math.Round(System.Math.Atan2(Y - this.CenterY, X - this.CenterX) * 4.0 / 3.1415926535897931);
            if (d == 0.0 || d == 4.0 || d == -4.0)
            {
                return System.Windows.Forms.Cursors.SizeNS;
            }
            if (d == 1.0 || d == -3.0)
            {
                return System.Windows.Forms.Cursors.SizeNWSE;
            }
            if (d == 2.0 || d == -2.0)
            {
                return System.Windows.Forms.Cursors.SizeWE;
            }
            return System.Windows.Forms.Cursors.SizeNESW;
        }
    }
}
