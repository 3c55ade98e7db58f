/*
 * Exposes the app's grid-related settings through ISpeakerSetting. Each stored setting maps to a
 * property, and the settings object's PropertyChanged notifications become per-property events.
 * The constructor subscribes to the shared MainWindow.AppSettings and Dispose unsubscribes, so an
 * instance keeps raising events until it is disposed.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
	[Export]
	class GridSettings : ISpeakerSetting, System.IDisposable
	{
		public GridSettings()
		{
			MainWindow.AppSettings.PropertyChanged += Bindings_PropertyChanged;
		}
		public ChannelKind Kind
		{
			get
			{
				// ShowGridSide is stored as a number and cast to Quality. Best, Low and Draft map
				// to a channel kind, Medium and High throw NotImplementedException, and any other
				// value throws a general exception.
				switch ((Quality)MainWindow.AppSettings.ShowGridSide)
				{
					case Quality.Best:
						return ChannelKind.Primary;
					case Quality.Medium:
						throw new System.NotImplementedException();
					case Quality.High:
						throw new System.NotImplementedException();
					case Quality.Low:
						return ChannelKind.Secondary;
					case Quality.Draft:
						return ChannelKind.Tertiary;
					default:
						throw new System.Exception("Unknown grid type.");
				}
			}
		}
		/// <summary>
		/// Angle and Distance both read the same setting, which is why a change to that setting
		/// raises both AngleChanged and DistanceChanged below.
		/// </summary>
		public double Angle => MainWindow.AppSettings.Grid_Manual_DistanceMeter;
		public double Distance => MainWindow.AppSettings.Grid_Manual_DistanceMeter;
		public SpeakerSide Side
		{
			get
			{
				if (MainWindow.AppSettings.SideView_Grid_AutoSize) { return SpeakerSide.Automatic; }
				return SpeakerSide.Manual;
			}
		}
		public int Count
		{
			get
			{
				// Sensitivity 0, 1 or 2 selects one of three stored snap distances, and any other
				// value throws. Count has no change event.
				switch (MainWindow.AppSettings.Snap_Sensitivity)
				{
					case 0: return MainWindow.AppSettings.Snap_Distance_SmallSensitivity;
					case 1: return MainWindow.AppSettings.Snap_Distance_MediumSensitivity;
					case 2: return MainWindow.AppSettings.Snap_Distance_LargeSensitivity;
					default: throw new System.Exception("Unknown snap-sensitivity");
				}
			}
		}
		public event System.Action KindChanged;
		public event System.Action AngleChanged;
		public event System.Action DistanceChanged;
		public event System.Action SideChanged;
		void Bindings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "SideView_Grid_AutoSize":
					{
						EventHelper.Raise(SideChanged);
						break;
					}
				case "ShowGridSide":
					{
						EventHelper.Raise(KindChanged);
						break;
					}
				case "Grid_Manual_DistanceMeter":
					{
						EventHelper.Raise(AngleChanged);
						EventHelper.Raise(DistanceChanged);
						break;
					}
			}
		}
		public void Dispose()
		{
			MainWindow.AppSettings.PropertyChanged -= Bindings_PropertyChanged;
		}
	}
}
