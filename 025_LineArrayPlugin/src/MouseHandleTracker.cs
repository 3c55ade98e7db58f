/*
 * Keeps one line item per line mouse handle, with lists whose index i matches handle index i. The
 * constructor and every change event with a negative index run a full Refresh. Refresh updates
 * entries present on both sides, creates entries for new handles, trims entries for vanished ones,
 * and reports each batch through Added and Removed. A change event with a non-negative index
 * updates only that entry. Each created entry also gets a HandleAngleSync, which writes angle
 * changes from its viewport back to the handle, the reverse of UpdateHandle.
 */
namespace LineArrayPlugin {
    internal class MouseHandleTracker : IRowSource {
        private readonly S4.SoundSources.DllInterfaceTypes.IMouseHandles mouseHandles;
        private readonly IBinder2 binder;
        private readonly IAmountFactory factory;
        private System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> added;
        private System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> removed;

        /// <summary>
        /// assignments and models always have the same length and order. AddNew appends to both,
        /// and RemoveSurplus trims both over the same range.
        /// </summary>
        private readonly System.Collections.Generic.List<SourceAssignment> assignments = 
            new System.Collections.Generic.List<SourceAssignment>();
        private readonly System.Collections.Generic.List<IAmountColor> models = 
            new System.Collections.Generic.List<IAmountColor>();

        public MouseHandleTracker(S4.SoundSources.DllInterfaceTypes.IMouseHandles handles, IBinder2 binder, IAmountFactory factory) {
            mouseHandles = handles;
            this.binder = binder;
            this.factory = factory;
            // Runs before subscribing and while no one can have subscribed to Added, so the first
            // batch reaches no handler and is visible only through Items.
            Refresh();
            mouseHandles.MouseHandlesChanged += OnMouseHandlesChanged;
        }

        public event System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> Added {
            add {
                var snapshot = added;
                System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> assumed;

                do {
                    assumed = snapshot;
                    var desired = (System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>>)
                        System.Delegate.Combine(assumed, value);

                    snapshot =
                        System.Threading.Interlocked.CompareExchange(ref added, desired, assumed);
                }
                while (snapshot != assumed);
            }
            remove {
                var snapshot = added;
                System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> assumed;

                do {
                    assumed = snapshot;
                    var desired = (System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>>)
                        System.Delegate.Remove(
                            assumed,
                            value);

                    snapshot =
                        System.Threading.Interlocked.CompareExchange(ref added, desired, assumed);
                }
                while (snapshot != assumed);
            }
        }

        public event System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> Removed {
            add {
                var snapshot = removed;
                System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> assumed;

                do {
                    assumed = snapshot;
                    var desired = (System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>>)
                        System.Delegate.Combine(assumed, value);

                    snapshot =
                        System.Threading.Interlocked.CompareExchange(ref removed, desired, assumed);
                }
                while (snapshot != assumed);
            }
            remove {
                var snapshot = removed;
                System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>> assumed;

                do {
                    assumed = snapshot;
                    var desired = (System.Action<System.Collections.Generic.IEnumerable<SourceAssignment>>)
                        System.Delegate.Remove(
                            assumed,
                            value);

                    snapshot =
                        System.Threading.Interlocked.CompareExchange(ref removed, desired, assumed);
                }
                while (snapshot != assumed);
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so its contents change on later refreshes.
        /// </summary>
        public System.Collections.Generic.IEnumerable<SourceAssignment> Items {
            get {
                return assignments;
            }
        }

        /// <summary>
        /// The order matters. For example, with 3 entries and 5 handles, entries 0 to 2 are
        /// updated, 3 and 4 are added, and the removed range is empty. With 5 entries and 3
        /// handles, entries 0 to 2 are updated, none are added, and 3 and 4 are removed. Because
        /// AddNew runs first, the count never falls below the handle count when RemoveSurplus
        /// computes its range.
        /// </summary>
        private void Refresh() {
            UpdateExisting();
            AddNew();
            RemoveSurplus();
        }

        private void UpdateExisting() {
            for (var index = 0; index < System.Math.Min(assignments.Count, mouseHandles.GetMouseHandleCount()); index++)
                UpdateHandle(index);
        }

        private void AddNew() {
            var snapshot =
                new System.Collections.Generic.List<SourceAssignment>();

            for (var index = assignments.Count; index < mouseHandles.GetMouseHandleCount(); index++) {
                var properties = 
                    mouseHandles.GetMouseHandleProperties(index) as
                        S4.SoundSources.DllInterfaceTypes.MouseHandlePropertiesLine;
                
                // Converts degrees to radians, so 90 becomes 90 / 180 * π = π/2.
                var model = factory.Create(
                    new Point2D(properties.StartX, properties.StartY),
                    properties.AngleDegrees / 180 * System.Math.PI);

                var line = new LineModel(model);
                var viewport = binder.Bind(model, line);
                // Not stored anywhere. The viewport's Toggled subscription keeps it alive.
                new HandleAngleSync(viewport, mouseHandles, index);
                var assignment = new SourceAssignment(line, viewport);

                assignments.Add(assignment);
                models.Add(model);
                snapshot.Add(assignment);
            }

            // Raised once per Refresh, even when the batch is empty.
            OnAdded(snapshot);
        }

        private void RemoveSurplus() {
            var handleCount = mouseHandles.GetMouseHandleCount();
            var count = assignments.Count;
            // Copies the range before removing it, so the removed items can still be reported.
            var surplus = assignments.GetRange(handleCount, count - handleCount);
            assignments.RemoveRange(handleCount, count - handleCount);
            models.RemoveRange(handleCount, count - handleCount);
            OnRemoved(surplus);
        }

        private void OnAdded(System.Collections.Generic.IEnumerable<SourceAssignment> items) {
            var snapshot = added;

            if (snapshot != null)
                snapshot(items);
        }

        private void OnRemoved(System.Collections.Generic.IEnumerable<SourceAssignment> items) {
            var snapshot = removed;

            if (snapshot != null)
                snapshot(items);
        }

        /// <summary>
        /// A negative HandleIndex means the handle set as a whole changed. Any other index names
        /// the single handle to resync.
        /// </summary>
        private void
            OnMouseHandlesChanged(object sender, S4.SoundSources.DllInterfaceTypes.MouseHandlesChangedEventArgs e) {
            if (e.HandleIndex >= 0)
                UpdateHandle(e.HandleIndex);
            else
                Refresh();
        }

        /// <summary>
        /// Pushes the handle's current start point and angle, converted to radians, into the model,
        /// then calls Reset on the assignment's Source.
        /// </summary>
        private void UpdateHandle(int index) {
            var properties =
                mouseHandles.GetMouseHandleProperties(index) as
                    S4.SoundSources.DllInterfaceTypes.MouseHandlePropertiesLine;

            models[index].Amount = properties.AngleDegrees / 180 * System.Math.PI;
            models[index].Color = new Point2D(properties.StartX, properties.StartY);
            assignments[index].Source.Reset();
        }

        /// <summary>
        /// Carries changes the other way: when the viewport toggles, its Scale is written back as
        /// the handle's angle in degrees.
        /// </summary>
        private class HandleAngleSync {
            private readonly IToggleViewport viewport;
            private readonly S4.SoundSources.DllInterfaceTypes.IMouseHandles mouseHandles;
            private readonly int index;

            public HandleAngleSync(IToggleViewport viewport, S4.SoundSources.DllInterfaceTypes.IMouseHandles handles, int index) {
                this.viewport = viewport;
                this.viewport.Toggled += OnToggled;
                mouseHandles = handles;
                this.index = index;
            }

            private void OnToggled(bool state) {
                var properties =
                    mouseHandles.GetMouseHandleProperties(index) as
                        S4.SoundSources.DllInterfaceTypes.MouseHandlePropertiesLine;

                // Scale is treated as radians. For example, 3π/2 gives 270, then 270 % 360 = 270 >
                // 180 gives -90. With -270, C#'s % keeps the sign, and -270 < -180 gives 90.
                // Results fall within [-180, 180].
                var angle = NormalizeAngle((viewport.Scale / System.Math.PI * 180));
                properties.AngleDegrees = angle;
                // The toggle state is passed through unchanged along with the updated properties.
                mouseHandles.SetMouseHandleProperties(index, properties, state);
            }

            private double NormalizeAngle(double degrees) {
                var result = degrees;

                result %= 360;

                if (result > 180)
                    result -= 360;

                else if (result < -180)
                    result += 360;

                return result;
            }
        }
    }
}
