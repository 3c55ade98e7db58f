/*
 * Exposes the coverage-area visibility setting as IsActive. ActiveChanged is raised both when
 * IsActive is set and when the settings object reports a change to that property. The constructor
 * subscribes to the settings, and Dispose unsubscribes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using JetBrains.Annotations;

namespace LineArrayPlugin
{
    [Export]
    internal class CoverageAreasVisibility : IEnabledSession, IDisposable
    {
        /// <summary>
        /// This must match the settings property name exactly, because PropertyChanged is filtered
        /// by string comparison.
        /// </summary>
        private const string CoverageAreasVisiblePropertyName = "AreCoverageAreasVisible";

        public CoverageAreasVisibility()
        {
            MainWindow.AppSettings.PropertyChanged += OnSettingsPropertyChanged;
        }


        public bool IsActive
        {
            get
            {
                return MainWindow.AppSettings.AreCoverageAreasVisible;
            }
            set
            {
                MainWindow.AppSettings.AreCoverageAreasVisible = value;
                EventHelper.Raise(ActiveChanged);
            }
        }


        public event Action ActiveChanged;


        private void OnSettingsPropertyChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
        {
            if (e.PropertyName != CoverageAreasVisiblePropertyName)
            {
                return;
            }

            EventHelper.Raise(ActiveChanged);
        }


        public void Dispose()
        {
            MainWindow.AppSettings.PropertyChanged -= OnSettingsPropertyChanged;
        }
    }
}
