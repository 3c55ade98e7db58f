/*
 * Builds two named unit sets, US and MKS, each registering the same nine quantities. It applies
 * whichever set the MetricUnits setting selects to the injected ModuleConfiguration. The
 * constructor fills both sets, subscribes to AppSettings and then runs the selection once, so the
 * configuration receives a unit set before construction returns. After that, every PropertyChanged
 * notification reruns the selection, and SetUnitSystem is called only when the choice actually
 * switches.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
	[Export]
	class UnitSystemSelector : IRecordHolder, System.IDisposable
	{
		private readonly ModuleConfiguration configuration;
		private readonly UnitSet usSystem;
		private readonly UnitSet mksSystem;
		/// <summary>
		/// These names are the keys under which each unit is added to both sets, so a quantity has
		/// the same key in either system.
		/// </summary>
		public const string LengthName = "Length";
		public const string VenueAreaName = "VenueArea";
		public const string VenueVolumeName = "VenueVolume";
		public const string SystemMassName = "SystemMass";
		public const string AirPressureName = "AirPressure";
		public const string TemperatureName = "Temperature";
		public const string SpeedOfSoundName = "SpeedOfSound";
		public const string ForceName = "Force";
		public const string UsSystemName = "US";
		public const string MksSystemName = "MKS";
		UnitSet currentSystem;
		public UnitSystemSelector(ModuleConfiguration configuration)
		{
			this.configuration = configuration;
			usSystem = new UnitSet(UsSystemName);
			mksSystem = new UnitSet(MksSystemName);
			// Angle has no named constant and uses a default AngleUnit in both systems.
			mksSystem.Add("Angle", new AngleUnit());
			mksSystem.Add(LengthName, new LengthUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			mksSystem.Add(VenueAreaName, new AreaUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			mksSystem.Add(VenueVolumeName, new VolumeUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			mksSystem.Add(SystemMassName, new MassUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			// Air pressure is the only unit with factor 100 and zero decimals, and both systems
			// use identical PressureUnit settings for it.
			mksSystem.Add(AirPressureName, new PressureUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 0, Factor = 100d });
			mksSystem.Add(TemperatureName, new TemperatureUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 1, Factor = 1d });
			// Speed of sound is a compound unit built from a length unit and a time unit. The MKS
			// set uses LengthUnit and the US set uses UsLengthUnit.
			mksSystem.Add(SpeedOfSoundName, new SpeedOfSoundUnit<UnitOperand<LengthUnit>, UnitOperand<TimeUnit>>() { ScaleKind = UnitScaleKind.Default, Decimals = 1, Factor = 1d });
			mksSystem.Add(ForceName, new ForceUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 1, Factor = 1d });
			usSystem.Add("Angle", new AngleUnit());
			usSystem.Add(LengthName, new UsLengthUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			usSystem.Add(VenueAreaName, new UsAreaUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			usSystem.Add(VenueVolumeName, new UsVolumeUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			usSystem.Add(SystemMassName, new UsMassUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 2, Factor = 1d });
			usSystem.Add(AirPressureName, new PressureUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 0, Factor = 100d });
			usSystem.Add(TemperatureName, new UsTemperatureUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 1, Factor = 1d });
			usSystem.Add(SpeedOfSoundName, new SpeedOfSoundUnit<UnitOperand<UsLengthUnit>, UnitOperand<TimeUnit>>() { ScaleKind = UnitScaleKind.Default, Decimals = 1, Factor = 1d });
			usSystem.Add(ForceName, new UsForceUnit() { ScaleKind = UnitScaleKind.Default, Decimals = 1, Factor = 1d });
			MainWindow.AppSettings.PropertyChanged += IPropertyChanged_PropertyChanged;
			// currentSystem starts null, so this first run always assigns a system and calls
			// SetUnitSystem.
			IPropertyChanged_PropertyChanged();
		}
		public ModuleConfiguration Record => configuration;
		/// <summary>
		/// Stops following the setting when the container that made the selector is disposed
		/// (the main window closing), so that the closed window's views get no further changes.
		/// </summary>
		public void Dispose()
		{
			MainWindow.AppSettings.PropertyChanged -= IPropertyChanged_PropertyChanged;
		}
		void IPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IPropertyChanged_PropertyChanged();
		}
		void IPropertyChanged_PropertyChanged()
		{
			var newSystem = MainWindow.AppSettings.MetricUnits ? mksSystem : usSystem;
			// This is a reference comparison against the two prebuilt sets, so unrelated setting
			// changes leave the configuration untouched.
			if (currentSystem == newSystem)
			{
				return;
			}
			currentSystem = newSystem;
			configuration.SetUnitSystem(newSystem);
		}
	}
}
