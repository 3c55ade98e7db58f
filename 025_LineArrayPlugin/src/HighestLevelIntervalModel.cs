/*
 * Provides a fixed interval value read once at construction, together with a unit that follows the
 * mapping-resolution setting. The constructor subscribes to AppSettings and then loads the unit at
 * once, raising UnitChanged. After that, only a MappingSettingsResolution change reloads the unit,
 * and Dispose unsubscribes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
	[Export]
	class HighestLevelIntervalModel : IMeasurement, IDisposable
	{
		readonly double highestLevelInterval;
		Alignment4 unit;
		public HighestLevelIntervalModel()
		{
			// The interval is read only here, so later changes to HighestLevelInterval are never
			// reflected in Value or GridSpacing.
			highestLevelInterval = MainWindow.AppSettings.HighestLevelInterval;
			MainWindow.AppSettings.PropertyChanged += OnSettingsChanged;
			OnSettingsChanged();
		}
		void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "MappingSettingsResolution") { OnSettingsChanged(); }
		}
		void OnSettingsChanged()
		{
			this.Unit = MainWindow.GetMappingResolution();
			EventHelper.Raise(UnitChanged);
		}
		public Alignment4 Unit
		{
			get => unit;
			private set
			{
				unit = value;
			}
		}
		public event System.Action UnitChanged;
		public double Value => this.highestLevelInterval;
		public Alignment4 Levels => Unit;
		public double GridSpacing => Value;
		public void Dispose()
		{
			MainWindow.AppSettings.PropertyChanged -= OnSettingsChanged;
		}
	}
}
