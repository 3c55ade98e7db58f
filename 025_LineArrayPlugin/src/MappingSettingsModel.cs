/*
 * Mirrors six mapping settings from the shared AppSettings into fields and exposes them as
 * IParameterSet properties. The constructor loads each field, raising its event, before it
 * subscribes. Setters write back to AppSettings and raise an event only when the value differs.
 * OnSettingsChanged reloads the single field whose key AppSettings reports, and Dispose ends the
 * subscription.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
	[Export]
	class MappingSettingsModel : IParameterSet, System.IDisposable
	{
		/// <summary>
		/// Each key string must match the AppSettings property name that PropertyChanged reports,
		/// or OnSettingsChanged never reloads that field.
		/// </summary>
		const string FrequencyKey = "MappingSettingsFrequency";
		const string MappingOnKey = "MappingSettingsMappingOn";
		const string BandwidthKey = "MappingSettingsBandwidth";
		const string WeightingKey = "MappingSettingsWeighting";
		const string RelativeKey = "MappingSettingsRelative";
		const string RelativeRangeDbKey = "MappingSettingsRelativeRangeDb";
		double frequency;
		LoadStage bandwidth;
		bool mappingOn;
		SaveStage weighting;
		bool relative;
		int relativeRangeDb;
		public MappingSettingsModel()
		{
			// Each Load raises its event here, but no handler can be attached to this instance
			// yet, so these raises reach no one.
			LoadFrequency();
			LoadMappingOn();
			LoadBandwidth();
			LoadWeighting();
			LoadRelative();
			LoadRelativeRangeDb();
			MainWindow.AppSettings.PropertyChanged += OnSettingsChanged;
		}
		public double Gain
		{
			get => frequency;
			set
			{
				// Comparing with double.Epsilon makes any nonzero difference count as a change.
				// Gain holds the frequency setting, and a change raises MuteChanged, the same
				// event LoadFrequency raises.
				if (System.Math.Abs(value - frequency) > double.Epsilon)
				{
					frequency = value;
					MainWindow.AppSettings.MappingSettingsFrequency = value;
					EventHelper.Raise(MuteChanged);
				}
			}
		}
		public LoadStage Mode
		{
			get => bandwidth;
			set
			{
				if (bandwidth != value)
				{
					bandwidth = value;
					// Enums are stored in AppSettings as ints and cast back in the matching Load
					// method.
					MainWindow.AppSettings.MappingSettingsBandwidth = (int) value;
					EventHelper.Raise(GainChanged);
				}
			}
		}
		public bool IsMuted
		{
			get => mappingOn;
			set
			{
				if (mappingOn != value)
				{
					mappingOn = value;
					MainWindow.AppSettings.MappingSettingsMappingOn = value;
					EventHelper.Raise(ModeChanged);
				}
			}
		}
		public SaveStage Slope
		{
			get => weighting;
			set
			{
				if (weighting != value)
				{
					weighting = value;
					MainWindow.AppSettings.MappingSettingsWeighting = (int) value;
					EventHelper.Raise(SlopeChanged);
				}
			}
		}
		public bool IsBypassed
		{
			get => relative;
			set
			{
				if (relative != value)
				{
					relative = value;
					MainWindow.AppSettings.MappingSettingsRelative = value;
					EventHelper.Raise(BypassChanged);
				}
			}
		}
		public int Index
		{
			get => relativeRangeDb;
			set
			{
				if (relativeRangeDb != value)
				{
					relativeRangeDb = value;
					MainWindow.AppSettings.MappingSettingsRelativeRangeDb = value;
					EventHelper.Raise(IndexChanged);
				}
			}
		}
		public event System.Action GainChanged;
		public event System.Action ModeChanged;
		public event System.Action MuteChanged;
		public event System.Action SlopeChanged;
		public event System.Action BypassChanged;
		public event System.Action IndexChanged;
		void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
		{
			// Keys not listed here are ignored. Unlike the setters, each Load raises its event
			// even when the reloaded value is the same.
			switch (e.PropertyName)
			{
				case FrequencyKey:
					LoadFrequency();
					break;
				case MappingOnKey:
					LoadMappingOn();
					break;
				case BandwidthKey:
					LoadBandwidth();
					break;
				case WeightingKey:
					LoadWeighting();
					break;
				case RelativeKey:
					LoadRelative();
					break;
				case RelativeRangeDbKey:
					LoadRelativeRangeDb();
					break;
			}
		}
		void LoadRelativeRangeDb()
		{
			relativeRangeDb = (int)MainWindow.AppSettings.MappingSettingsRelativeRangeDb;
			EventHelper.Raise(IndexChanged);
		}
		void LoadRelative()
		{
			relative = MainWindow.AppSettings.MappingSettingsRelative;
			EventHelper.Raise(BypassChanged);
		}
		void LoadWeighting()
		{
			// There is no range check, so an int with no matching SaveStage member is kept as it
			// is.
			weighting = (SaveStage) MainWindow.AppSettings.MappingSettingsWeighting;
			EventHelper.Raise(SlopeChanged);
		}
		void LoadMappingOn()
		{
			mappingOn = MainWindow.AppSettings.MappingSettingsMappingOn;
			EventHelper.Raise(ModeChanged);
		}
		void LoadBandwidth()
		{
			bandwidth = (LoadStage) MainWindow.AppSettings.MappingSettingsBandwidth;
			EventHelper.Raise(GainChanged);
		}
		void LoadFrequency()
		{
			frequency = MainWindow.AppSettings.MappingSettingsFrequency;
			EventHelper.Raise(MuteChanged);
		}
		public void Dispose()
		{
			MainWindow.AppSettings.PropertyChanged -= OnSettingsChanged;
		}
	}
}
