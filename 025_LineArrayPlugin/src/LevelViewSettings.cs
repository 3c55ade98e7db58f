/*
 * Mirrors four level-view settings into fields and raises a matching event whenever one of them
 * changes. The constructor subscribes to MainWindow.AppSettings.PropertyChanged and then reads all
 * four values, and Dispose removes the subscription. HasLow reflects the
 * synchronize-with-level-view flag and HasHigh the automatic-scale flag, while LowValue and
 * HighValue return the lower and upper limits.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using JetBrains.Annotations;

namespace LineArrayPlugin
{
    [Export]
    class LevelViewSettings : IDualRangeSource, IDisposable
    {
        /// <summary>
        /// These are cached copies that only the Read methods refresh. The getters never read
        /// AppSettings directly.
        /// </summary>
        private bool synchronizeWithLevelView;
        private bool scaleAuto;
        private double lowerLimit;
        private double upperLimit;


        public LevelViewSettings()
        {
            MainWindow.AppSettings.PropertyChanged += OnSettingsPropertyChanged;
            ReadSynchronizeWithLevelView();
            ReadScaleAuto();
            ReadLowerLimit();
            ReadUpperLimit();
        }


        public bool HasLow
        {
            get
            {
                return synchronizeWithLevelView;
            }
        }


        public event Action LowChanged;

        public bool HasHigh
        {
            get
            {
                // HasHigh comes from LevelViewScaleAuto, so HighChanged fires on that setting, not
                // on the upper limit.
                return scaleAuto;
            }
        }
        public event Action HighChanged;


        public double LowValue
        {
            get
            {
                return lowerLimit;
            }
        }

        public event Action LowLimitChanged;


        public double HighValue
        {
            get
            {
                return upperLimit;
            }
        }


        public event Action HighLimitChanged;


        private void ReadLowerLimit()
        {
            lowerLimit = MainWindow.AppSettings.LevelViewLowerLimit;
        }


        private void ReadUpperLimit()
        {
            upperLimit = MainWindow.AppSettings.LevelViewUpperLimit;
        }


        private void ReadScaleAuto()
        {
            scaleAuto = MainWindow.AppSettings.LevelViewScaleAuto;
        }


        private void ReadSynchronizeWithLevelView()
        {
            synchronizeWithLevelView = MainWindow.AppSettings.LevelView_SynchronizeWithLevelView;
        }


        /// <summary>
        /// Each recognised property name re-reads exactly one field and then raises exactly one
        /// event, so listeners already see the new value when notified. For example,
        /// "LevelViewLowerLimit" refreshes lowerLimit and raises LowLimitChanged. Names outside
        /// these four are ignored.
        /// </summary>
        private void OnSettingsPropertyChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LevelView_SynchronizeWithLevelView")
            {
                ReadSynchronizeWithLevelView();
                EventHelper.Raise(LowChanged);
            }
            else if (e.PropertyName == "LevelViewScaleAuto")
            {
                ReadScaleAuto();
                EventHelper.Raise(HighChanged);
            }
            else if (e.PropertyName == "LevelViewLowerLimit")
            {
                ReadLowerLimit();
                EventHelper.Raise(LowLimitChanged);
            }
            else if (e.PropertyName == "LevelViewUpperLimit")
            {
                ReadUpperLimit();
                EventHelper.Raise(HighLimitChanged);
            }
        }


        public void Dispose()
        {
            MainWindow.AppSettings.PropertyChanged -= OnSettingsPropertyChanged;
        }
    }
}
