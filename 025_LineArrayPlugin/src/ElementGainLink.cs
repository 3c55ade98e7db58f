/*
 * Links one item model's gain to the interface and, when grouped, to a leader session: Merge
 * subscribes to the leader's PropertyChanged and copies its gain on every notification, while
 * Clear detaches it. The model's Removed and Added events are relayed as PropertyChanged
 * notifications, and Dispose removes those handlers and the leader subscription.
 */
namespace LineArrayPlugin {
    using System;
    using BRASATRA.Focus.Model.SoundSources.Linearray;

    /// <summary>
    /// Standarized way of retrieving information about ArrayElement objects.
    /// </summary>
    internal class ElementGainLink : IMergeableSession, IElementState, IDisposable {
        private readonly IItemModel model;
        private readonly System.Object syncRoot = new System.Object();
        private readonly System.Action updateSystem;
        private readonly UndoRedoHandler undoRedo;
        private readonly SpeakerConfigurationViewModel configuration;
        /// <summary>
        /// The leader this session follows; null while ungrouped, which is what makes CanSetGain
        /// true.
        /// </summary>
        private IMergeableSession master;

        public ElementGainLink(IItemModel model, System.Action updateSystem, IRequest speakerDef, UndoRedoHandler undoRedo) {
            this.model = model;
            this.model.Removed += this.OnElementChanged;
            this.model.Added += this.OnGainChanged;
            this.updateSystem = updateSystem;
            this.undoRedo = undoRedo;
            master = null;

            configuration = new SpeakerConfigurationViewModel(this.model, this.updateSystem, speakerDef);
        }

        /// <summary>
        /// Signal gen output.
        /// </summary>
        public bool IsActive => model.Shape.IsClosed;

        /// <summary>
        /// Can set the gain?
        /// </summary>
        public bool CanSetGain => master == null;

        /// <summary>
        /// Gain associated with this element.
        /// </summary>
        public double Gain {
            get => model.Weight;
            set {
                // Differences under double.Epsilon count as no change, so copying an equal gain
                // from a leader neither updates the system nor raises Gain.
                if (Math.Abs(model.Weight - value) < double.Epsilon) {
                    return;
                }

                model.Weight = value;
                updateSystem();
                this.OnGainChanged();
            }
        }

        /// <summary>
        /// Event for property changed.
        /// </summary>
        public event System.Action<ElementProperty> PropertyChanged;

        /// <summary>
        /// Transform relative to system.
        /// </summary>
        public Geometry.ISpeakerConfiguration Mode => configuration;

        public string Name => model.Shape.Name;

        /// <summary>
        /// IsGainSetable is raised only when the session had no leader before; switching from one
        /// leader to another keeps CanSetGain false and just moves the subscription, so the old
        /// leader stops driving this gain.
        /// </summary>
        public void Merge(IMergeableSession leader) {
            var notify = true;

            lock (syncRoot) {
                if (master != null) {
                    master.PropertyChanged -= this.OnMasterPropertyChanged;
                    notify = false;
                }

                master = leader;
                master.PropertyChanged += this.OnMasterPropertyChanged;
            }

            // The leader's current gain is copied at once rather than waiting for its next change.
            this.Gain = master.Gain;

            if (notify) {
                EventHelper.Raise(this.PropertyChanged, ElementProperty.IsGainSetable);
            }
        }

        public void Clear() {
            var notify = false;

            // Clearing an ungrouped session does nothing and raises nothing.
            lock (syncRoot) {
                if (master != null) {
                    master.PropertyChanged -= this.OnMasterPropertyChanged;
                    master = null;
                    notify = true;
                }
            }

            if (notify) {
                EventHelper.Raise(this.PropertyChanged, ElementProperty.IsGainSetable);
            }
        }

        /// <summary>
        /// Runs on the model's Removed event, which ArrayElement raises when its Shape changes; a
        /// new box type can change every displayed property, so all of them are reported.
        /// </summary>
        private void OnElementChanged() {
            EventHelper.Raise(this.PropertyChanged, ElementProperty.HasGain);
            EventHelper.Raise(this.PropertyChanged, ElementProperty.BoxTypeLabel);
            this.OnGainChanged();
            EventHelper.Raise(this.PropertyChanged, ElementProperty.InputConfig);
            EventHelper.Raise(this.PropertyChanged, ElementProperty.IsGainSetable);
        }

        private void OnGainChanged() {
            EventHelper.Raise(this.PropertyChanged, ElementProperty.Gain);
        }

        /// <summary>
        /// Any property the leader reports, not only Gain, triggers a copy; the null check drops a
        /// notification that arrives after Clear has detached the leader.
        /// </summary>
        private void OnMasterPropertyChanged(ElementProperty property) {
            lock (syncRoot) {
                if (master == null) {
                    return;
                }

                undoRedo.BeginUpdate();
                this.Gain = master.Gain;
                undoRedo.EndUpdate();
            }
        }

        public void Dispose() {
            model.Removed -= this.OnElementChanged;
            model.Added -= this.OnGainChanged;

            if (master != null) {
                master.PropertyChanged -= this.OnMasterPropertyChanged;
            }
        }
    }
}
