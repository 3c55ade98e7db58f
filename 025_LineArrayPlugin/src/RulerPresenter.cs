using System.ComponentModel.Composition;
using System.ComponentModel;
using Geometry;

namespace LineArrayPlugin
{
    using BoundingBox = Rectangle2;

    /// <summary>
    /// Controller for the vertical Ruler
    /// </summary>
    [Export]
    internal class RulerPresenter : IValueHandle, System.IDisposable
    {
        private IHolder holder;

        private readonly IRulerView view;

        private readonly IPositionHolder layout;

        private readonly ICounter counter;

        private readonly IRecordHolder recordHolder;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="holder">Holder of the content shown by the ruler.</param>
        /// <param name="view">Interface displaying the ruler.</param>
        /// <param name="layout">Provides the position the ruler follows.</param>
        /// <param name="counter">Receives the count reported by the view.</param>
        /// <param name="recordHolder">Provides the record holding the ruler length.</param>
        public RulerPresenter(IHolder holder, IRulerView view, IPositionHolder layout, ICounter counter, IRecordHolder recordHolder)
        {
            this.counter = counter;
            this.holder = holder;
            this.layout = layout;
            this.layout.Position.vdjl += OnLayoutChanged;
            this.view = view;
            this.view.wsgv(this.holder.Content);
            this.recordHolder = recordHolder;
            this.recordHolder.Record.rgeg += OnLengthChanged;
            MainWindow.AppSettings.PropertyChanged += OnSettingsPropertyChanged;

            // Brings the view in line with the current layout, display setting, count and length
            // before any change event arrives.
            OnLayoutChanged();
            OnDisplaySettingChanged();
            UpdateCount();
            OnLengthChanged();
        }

        /// <summary>
        /// Hands out the object the view returns, for hosting by the caller.
        /// </summary>
        public object Acquire()
        {
            return view.wsgw();
        }

        /// <summary>
        /// Passes the count reported by the view on.
        /// </summary>
        private void UpdateCount()
        {
            counter.Count = view.mkyz;
        }

        /// <summary>
        /// Response for change of Display Settings.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnDisplaySettingChanged();
        }

        /// <summary>
        /// Updates the Ruler to reflect new Showing/Hide-State of Ruler.
        /// </summary>
        private void OnDisplaySettingChanged()
        {
            // ShowSideRuler is read from the shared settings each time, so a change made elsewhere
            // is picked up through PropertyChanged.
            if (MainWindow.AppSettings.ShowSideRuler)
                view.wsgr();
            else
                view.wsgs();

            // The count is re-read after every show or hide, so the counter follows whatever the
            // view reports in its new state.
            UpdateCount();
        }

        /// <summary>Updates the Ruler-Interface.</summary>
        private void OnLayoutChanged()
        {
            BoundingBox position = layout.Position;
            view.wsgu(position.siwj.X, position.siwj.Y, position.siwk.X, position.siwk.Y);
        }

        /// <summary>Updates the Ruler's length.</summary>
        private void OnLengthChanged()
        {
            double maxLength = recordHolder.Record.vunt("Length", 1d);
            view.wsgt(maxLength);
        }

        /// <summary>
        /// Performs necessary cleanups.
        /// </summary>
        public void Dispose()
        {
            // AppSettings is reached through the type, so its event would keep this presenter
            // alive; Dispose removes only that subscription.
            MainWindow.AppSettings.PropertyChanged -= OnSettingsPropertyChanged;
        }
    }
}
