/*
 * Caches the expert-mode setting as IsVisible and raises VisibilityChanged only when the setting's
 * value differs from the cache. The constructor reads the value before it subscribes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using JetBrains.Annotations;

namespace LineArrayPlugin
{
    [Export]
    public class ExpertModeMonitor : IVisibilityState
    {
        private bool isExpertMode;

        public ExpertModeMonitor()
        {
            UpdateExpertMode();
            MainWindow.AppSettings.PropertyChanged += OnSettingsPropertyChanged;
        }


        public event Action VisibilityChanged;


        public bool IsVisible
        {
            get
            {
                return isExpertMode;
            }
        }


        private void UpdateExpertMode()
        {
            isExpertMode = MainWindow.AppSettings.ExpertMode;
        }


        private void OnSettingsPropertyChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
        {
            // Reacts to every property change, not by name. It compares the live ExpertMode with
            // the cached value and returns when they are equal, so unrelated changes raise
            // nothing.
            if (isExpertMode == MainWindow.AppSettings.ExpertMode)
            {
                return;
            }

            UpdateExpertMode();
            EventHelper.Raise(VisibilityChanged);
        }
    }
}
