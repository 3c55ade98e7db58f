/*
 * A point handle on a shape that the user can drag, with its own position, drag state and three
 * events. A drag starts with BeginDrag, which stores the pointer's offset from the handle. Each
 * later UpdateDrag moves the handle by that same offset and raises Dragging on intermediate moves.
 * On the final call it raises DragEnded if the handle moved, and that call also ends the drag.
 * GetCursor picks a mouse cursor from the resize flags, the Orientation angle and the pointer's
 * distance from the handle. Subclasses override the drag and cursor methods and fire the events
 * through RaiseDragging and RaiseDragEnded, because the backing fields are private.
 */
namespace LineArrayPlugin
{
    class DragHandle : IShapeHost
    {
        private readonly IShapeModel shape;
        /// <summary>
        /// Fixed at construction; IsMovable reports its inverse.
        /// </summary>
        private readonly bool isLocked;
        private object tag;
        /// <summary>
        /// Public flags read by GetCursor and by RotationHandle. isActive starts true and
        /// isResizing starts false; together they choose between the resize cursors and the
        /// distance test.
        /// </summary>
        public bool isActive;
        public bool isResizing;
        private Angle2 orientation;
        private bool hasMoved;
        private double x;
        private double y;
        private DisplayMode mode;
        private bool isDragging;
        private double offsetX;
        private double offsetY;
        /// <summary>
        /// Backing delegates for the Dragging, DragEnded and Rotated events; each stays null while
        /// no handler is attached, so every raise checks for null first.
        /// </summary>
        private ProjectChangedHandler dragging;
        private AudienceChangedHandler dragEnded;
        private ValueChangedHandler rotated;

        /// <summary>
        /// X and Y go through their setters. The two shorter constructors start the handle at the
        /// origin, and the shortest also uses DisplayMode.rwkh.
        /// </summary>
        public DragHandle(double x, double y, DisplayMode mode, IShapeModel shape, bool isLocked)
        {
            isActive = true;
            this.X = x;
            this.Y = y;
            this.Mode = mode;
            this.shape = shape;
            this.isLocked = isLocked;
        }

        public DragHandle(DisplayMode mode, IShapeModel shape, bool isLocked)
            : this(0.0, 0.0, mode, shape, isLocked)
        {
        }

        public DragHandle(IShapeModel shape, bool isLocked)
            : this(0.0, 0.0, DisplayMode.rwkh, shape, isLocked)
        {
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public IShapeModel Shape
        {
            get
            {
                return shape;
            }
        }

        public bool HasMoved
        {
            get
            {
                return hasMoved;
            }
            protected set
            {
                hasMoved = value;
            }
        }

        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public bool IsMovable
        {
            get
            {
                return !isLocked;
            }
        }

        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        /// <summary>
        /// Returns this handle itself, not a separate object.
        /// </summary>
        public DragHandle Owner
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Created on first read, so the getter never returns null and later reads return the same
        /// instance.
        /// </summary>
        public Angle2 Orientation
        {
            get
            {
                if (orientation == null)
                {
                    orientation = new Angle2();
                }
                return orientation;
            }
        }

        protected DisplayMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        protected bool IsDragging
        {
            get
            {
                return isDragging;
            }
            set
            {
                isDragging = value;
            }
        }

        public double OffsetX
        {
            get
            {
                return offsetX;
            }
            set
            {
                offsetX = value;
            }
        }

        public double OffsetY
        {
            get
            {
                return offsetY;
            }
            set
            {
                offsetY = value;
            }
        }

        public event ProjectChangedHandler Dragging
        {
            // Lock-free add: read the current delegate, build the combined one, and store it only
            // if the field still holds what was read. If another thread changed the field
            // meanwhile, the loop retries with the new value so no handler is lost. The remove
            // accessor and the other two events use the same loop.
            add
            {
                ProjectChangedHandler objA = this.dragging;
                ProjectChangedHandler comparand;
                do
                {
                    comparand = objA;
                    ProjectChangedHandler value2 = (ProjectChangedHandler)System.Delegate.Combine(comparand, value);
                    objA = System.Threading.Interlocked.CompareExchange<ProjectChangedHandler>(ref this.dragging, value2, comparand);
                }
                while (!ReferenceEquals(objA, comparand));
            }
            remove
            {
                ProjectChangedHandler objA = this.dragging;
                ProjectChangedHandler comparand;
                do
                {
                    comparand = objA;
                    ProjectChangedHandler value2 = (ProjectChangedHandler)System.Delegate.Remove(comparand, value);
                    objA = System.Threading.Interlocked.CompareExchange<ProjectChangedHandler>(ref this.dragging, value2, comparand);
                }
                while (!ReferenceEquals(objA, comparand));
            }
        }

        public event AudienceChangedHandler DragEnded
        {
            add
            {
                AudienceChangedHandler objA = this.dragEnded;
                AudienceChangedHandler comparand;
                do
                {
                    comparand = objA;
                    AudienceChangedHandler value2 = (AudienceChangedHandler)System.Delegate.Combine(comparand, value);
                    objA = System.Threading.Interlocked.CompareExchange<AudienceChangedHandler>(ref this.dragEnded, value2, comparand);
                }
                while (!ReferenceEquals(objA, comparand));
            }
            remove
            {
                AudienceChangedHandler objA = this.dragEnded;
                AudienceChangedHandler comparand;
                do
                {
                    comparand = objA;
                    AudienceChangedHandler value2 = (AudienceChangedHandler)System.Delegate.Remove(comparand, value);
                    objA = System.Threading.Interlocked.CompareExchange<AudienceChangedHandler>(ref this.dragEnded, value2, comparand);
                }
                while (!ReferenceEquals(objA, comparand));
            }
        }

        public event ValueChangedHandler Rotated
        {
            add
            {
                ValueChangedHandler objA = this.rotated;
                ValueChangedHandler comparand;
                do
                {
                    comparand = objA;
                    ValueChangedHandler value2 = (ValueChangedHandler)System.Delegate.Combine(comparand, value);
                    objA = System.Threading.Interlocked.CompareExchange<ValueChangedHandler>(ref this.rotated, value2, comparand);
                }
                while (!ReferenceEquals(objA, comparand));
            }
            remove
            {
                ValueChangedHandler objA = this.rotated;
                ValueChangedHandler comparand;
                do
                {
                    comparand = objA;
                    ValueChangedHandler value2 = (ValueChangedHandler)System.Delegate.Remove(comparand, value);
                    objA = System.Threading.Interlocked.CompareExchange<ValueChangedHandler>(ref this.rotated, value2, comparand);
                }
                while (!ReferenceEquals(objA, comparand));
            }
        }

        /// <summary>
        /// Tag wins when it is set; otherwise the handle itself is the target.
        /// </summary>
        public object GetTarget()
        {
            if (Tag != null)
            {
                return Tag;
            }
            return this;
        }

        /// <summary>
        /// Example: with the handle at (10, 10), a press at (12, 15) gives an offset of (2, 5), so
        /// a later UpdateDrag at (20, 20) puts the handle at (18, 15) instead of jumping to the
        /// pointer. HasMoved is reset so each drag reports only its own movement.
        /// </summary>
        public virtual void BeginDrag(double dragStartX, double dragStartY)
        {
            if (!IsDragging)
            {
                IsDragging = true;
            }
            OffsetX = dragStartX - X;
            OffsetY = dragStartY - Y;
            HasMoved = false;
        }

        /// <summary>
        /// Ignored unless BeginDrag ran first. Dragging fires only for a position change on a call
        /// that is not the final one. DragEnded fires on the final call only if some call of this
        /// drag moved the handle, the final call included. The final call then ends the drag
        /// whether or not anything moved.
        /// </summary>
        public virtual void UpdateDrag(double dragX, double dragY, bool modKeyHit, PointSnapper checkBehavior, bool dragEnd)
        {
            if (!IsDragging)
            {
                return;
            }
            double newX = dragX - OffsetX;
            double newY = dragY - OffsetY;
            // Exact comparison: only a real change in position marks the handle as moved and
            // raises Dragging.
            if (newX != X || newY != Y)
            {
                HasMoved = true;
                X = newX;
                Y = newY;
                if (!dragEnd && dragging != null)
                {
                    dragging(this, X, Y, modKeyHit, checkBehavior, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
                }
            }
            if (dragEnd && HasMoved && dragEnded != null)
            {
                dragEnded(this, X, Y, modKeyHit, checkBehavior);
            }
            if (dragEnd)
            {
                IsDragging = false;
            }
        }

        public void RaiseRotated(bool external, double duration, double angle)
        {
            if (rotated != null)
            {
                rotated(this, external, duration, angle);
            }
        }

        /// <summary>
        /// Starts a drag at the given point; because BeginDrag is virtual, a subclass's BeginDrag
        /// is the one that runs.
        /// </summary>
        public virtual void Translate(double x, double y, double radius)
        {
            BeginDrag(x, y);
        }

        /// <summary>
        /// In resize mode (isActive and isResizing), Orientation.oela divided by 45 and rounded
        /// picks the cursor. For example, 100 gives 2.22, rounded to 2, and so SizeNS; 30 rounds to
        /// 1 and gives SizeNESW; 0 or ±4 give SizeWE; any other result, such as 3 or -1, gives
        /// SizeNWSE. Math.Round sends an exact half, such as 22.5 / 45, to the even neighbour 0.
        /// Outside resize mode, Cross means an active handle lies within radius of the pointer, and
        /// SizeAll covers every other case.
        /// </summary>
        public virtual System.Windows.Forms.Cursor GetCursor(double x, double y, double radius, bool modifier)
        {
            double dx = X - x;
            double dy = Y - y;
            double distance = System.Math.Sqrt((dx * dx) + (dy * dy));
            if (isActive && isResizing)
            {
                double d = System.Math.Round(Orientation.oela / 45.0);
                if (d == 0.0 || d == 4.0 || d == -4.0)
                {
                    return System.Windows.Forms.Cursors.SizeWE;
                }
                if (d == 1.0 || d == -3.0)
                {
                    return System.Windows.Forms.Cursors.SizeNESW;
                }
                if (d == 2.0 || d == -2.0)
                {
                    return System.Windows.Forms.Cursors.SizeNS;
                }
                return System.Windows.Forms.Cursors.SizeNWSE;
            }
            if (!(distance <= radius && isActive))
            {
                return System.Windows.Forms.Cursors.SizeAll;
            }
            return System.Windows.Forms.Cursors.Cross;
        }

        /// <summary>
        /// Let subclasses raise the events with the handle's current X and Y, since the delegate
        /// fields are private; unlike UpdateDrag, they check neither IsDragging nor HasMoved.
        /// </summary>
        internal void RaiseDragging(bool flag, PointSnapper slotNr, BRASATRA.Focus.Model.ProjectChangedStage projectState2)
        {
            if (dragging != null)
            {
                dragging(this, X, Y, flag, slotNr, projectState2);
            }
        }

        internal void RaiseDragEnded(bool flag, PointSnapper slotNr)
        {
            if (dragEnded != null)
            {
                dragEnded(this, X, Y, flag, slotNr);
            }
        }
    }
}
