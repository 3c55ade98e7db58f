namespace BRASATRA.Focus.Properties {
    using System.ComponentModel;

    internal sealed partial class Settings {
        private bool loading;

        /// <summary>
        /// Raises SettingsLoaded, but not again while its handlers run: a handler that upgrades
        /// or reloads the settings and then sets one has the values read in anew, which would raise
        /// it inside itself without end.
        /// </summary>
        protected override void OnSettingsLoaded(object sender, System.Configuration.SettingsLoadedEventArgs e) {
            if (loading) {
                return;
            }
            loading = true;
            try {
                base.OnSettingsLoaded(sender, e);
            }
            finally {
                loading = false;
            }
        }

        /// <summary>
        /// Puts every setting back to its default. Mono's provider resets only the values already
        /// read (none before the start reads one), so each is read first.
        /// </summary>
        public new void Reset() {
            foreach (System.Configuration.SettingsProperty property in Properties) {
                _ = this[property.Name];
            }
            base.Reset();
        }

        /// <summary>
        /// Raises SettingsSaving once every setting holds its own value as set. Mono's provider
        /// writes a value not set since the start empty, and a text setting then reads back "";
        /// set through its value (not the indexer), no PropertyChanged is raised.
        /// </summary>
        protected override void OnSettingsSaving(object sender, CancelEventArgs e) {
            foreach (System.Configuration.SettingsPropertyValue value in PropertyValues) {
                value.PropertyValue = value.PropertyValue;
            }
            base.OnSettingsSaving(sender, e);
        }

        /// <summary>
        /// The settings' PropertyChanged, to be followed for as long as a subscription scope lasts.
        /// </summary>
        public PropertyChangedEvents PropertyChangedEvents => new PropertyChangedEvents(this);

        /// <summary>Stores the settings (the same as Save).</summary>
        public void Invoke() {
            Save();
        }
    }

    /// <summary>
    /// The PropertyChanged event of an object: Subscribe adds a handler and hands its removal to a
    /// subscription scope, which removes it when the scope is disposed.
    /// </summary>
    internal class PropertyChangedEvents {
        private readonly INotifyPropertyChanged source;

        public PropertyChangedEvents(INotifyPropertyChanged source) {
            this.source = source;
        }

        public void Subscribe(PropertyChangedEventHandler handler, LineArrayPlugin.SubscriptionScope scope) {
            source.PropertyChanged += handler;
            scope.Add(new Subscription(source, handler));
        }

        private class Subscription : System.IDisposable {
            private readonly INotifyPropertyChanged source;
            private PropertyChangedEventHandler handler;

            public Subscription(INotifyPropertyChanged source, PropertyChangedEventHandler handler) {
                this.source = source;
                this.handler = handler;
            }

            public void Dispose() {
                if (handler != null) {
                    source.PropertyChanged -= handler;
                    handler = null;
                }
            }
        }
    }
}
