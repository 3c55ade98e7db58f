/*
 * Tracks a sound source's limit state and exposes it as three flags and two bound values that
 * raise change events. The constructor takes the source's payload as a workspace item, gets the
 * bounds from the factory, computes the initial state and then listens for item updates. Only
 * updates whose flags equal Layout recompute the state. Each recompute reads IsHeld from the
 * bounds, refreshes Left and Right with their own events, and derives IsActive and IsLocked from
 * the kinds of the item's segments. Dispose detaches the update handler.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Linq;

    internal class HeightLimitMonitor : IButtonState,
        IDisposable
    {
        private readonly IWorkspaceItem item;

        private readonly IBounds heightLimit;

        private bool isActive;

        private bool isLocked;

        private bool isHeld;

        private double left;

        private double right;

        public HeightLimitMonitor(ISectionItem soundSource, IMeasurer2 heightLimitFactory)
        {
            if (soundSource == null)
            {
                throw new ArgumentNullException("soundSource");
            }

            if (heightLimitFactory == null)
            {
                throw new ArgumentNullException("heightLimitFactory");
            }

            // A payload that is not an IWorkspaceItem leaves item null, and the first use of item
            // in UpdateState then throws.
            this.item = soundSource.Payload as IWorkspaceItem;
            this.heightLimit = heightLimitFactory.Measure(soundSource);
            // State is computed before subscribing; events raised here have no handlers, because
            // the instance has not been returned to anyone yet.
            this.UpdateState();
            this.item.Updated2 += this.OnUpdated;
        }

        public event Action HeldChanged;

        public event Action ActiveChanged;

        public event Action LockChanged;

        public event Action Connected;

        public event Action Disconnected;

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            private set
            {
                // The event fires only when the value really changes; IsLocked and IsHeld follow
                // the same rule.
                bool previous = this.isActive;
                this.isActive = value;
                if (previous != this.isActive)
                {
                    EventHelper.Raise(this.ActiveChanged);
                }
            }
        }

        public bool IsLocked
        {
            get
            {
                return this.isLocked;
            }

            private set
            {
                bool previous = this.isLocked;
                this.isLocked = value;
                if (previous != this.isLocked)
                {
                    EventHelper.Raise(this.LockChanged);
                }
            }
        }

        public bool IsHeld
        {
            get
            {
                return this.isHeld;
            }

            private set
            {
                bool previous = this.isHeld;
                this.isHeld = value;
                if (previous != this.isHeld)
                {
                    EventHelper.Raise(this.HeldChanged);
                }
            }
        }

        public double Left
        {
            get
            {
                return this.left;
            }

            // Left and Right setters raise nothing themselves; UpdateLimit signals their changes
            // through Connected and Disconnected.
            private set
            {
                this.left = value;
            }
        }

        public double Right
        {
            get
            {
                return this.right;
            }

            private set
            {
                this.right = value;
            }
        }

        public void Dispose()
        {
            this.item.Updated2 -= this.OnUpdated;
        }

        private void OnUpdated(
            object sender,
            ChangeEventArgs args)
        {
            // Compared with !=, so only a value exactly equal to Layout passes.
            if (args.Flags != ChangeFlags.Layout)
            {
                return;
            }

            this.UpdateState();
        }

        private void UpdateState()
        {
            this.IsHeld = this.heightLimit.IsEnabled;
            // A change to Left raises Connected, and a change to Right raises Disconnected.
            UpdateLimit(
                this.GetLeft,
                this.GetLeftLimit,
                this.SetLeft,
                this.Connected);
            UpdateLimit(
                this.GetRight,
                this.GetRightLimit,
                this.SetRight,
                this.Disconnected);
            this.IsActive = this.item.Segments.Any(element => element.Kind == PaletteSlot.Slot7);
            this.IsLocked = this.item.Segments.Any(element => element.Kind == PaletteSlot.Slot8);
        }

        private static void UpdateLimit(
            Func<double> getCurrent,
            Func<double> getLimit,
            Action<double> setCurrent,
            Action changed)
        {
            double limit = getLimit.Invoke();
            // Values within double.Epsilon count as equal. Current 0 against limit
            // PositiveInfinity differs, so the value is set and the event fires; PositiveInfinity
            // against PositiveInfinity gives NaN, NaN > Epsilon is false, and nothing changes.
            if (!(Math.Abs(getCurrent.Invoke() - limit) > double.Epsilon))
            {
                return;
            }

            setCurrent.Invoke(limit);
            EventHelper.Raise(changed);
        }

        /// <summary>
        /// When the bounds are not visible, Left becomes PositiveInfinity; otherwise it takes
        /// Width.
        /// </summary>
        private double GetLeftLimit()
        {
            if (!this.heightLimit.IsVisible)
            {
                return double.PositiveInfinity;
            }

            return this.heightLimit.Width;
        }

        /// <summary>
        /// When the bounds are not locked, Right becomes NegativeInfinity; otherwise it takes
        /// Height.
        /// </summary>
        private double GetRightLimit()
        {
            if (!this.heightLimit.IsLocked)
            {
                return double.NegativeInfinity;
            }

            return this.heightLimit.Height;
        }

        private double GetLeft()
        {
            return this.Left;
        }

        private void SetLeft(double value)
        {
            this.Left = value;
        }

        private double GetRight()
        {
            return this.Right;
        }

        private void SetRight(double value)
        {
            this.Right = value;
        }
    }
}
