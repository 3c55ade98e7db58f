/*
 * Presents the remaining-time display mode as a result handle backed by one boolean AppSettings
 * flag. The constructor caches the current mode and subscribes. On any property change, whatever
 * its name, the handler recomputes the mode and raises ResultChanged only if it differs. Dispose
 * unsubscribes.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
	[Export]
	class RemainingTimeModeSelector : IResultHandle, System.IDisposable
	{
		Geometry.TimeDisplayMode mode;
		public RemainingTimeModeSelector()
		{
			this.mode = getCurrentMode();
			MainWindow.AppSettings.PropertyChanged += IPropertyChanged_PropertyChanged;
		}
		void IPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var newValue = this.getCurrentMode();
			if (newValue != this.mode)
			{
				this.mode = newValue;
				this.raiseResultChanged();
			}
		}
		Geometry.TimeDisplayMode getCurrentMode()
		{
			if (MainWindow.AppSettings.Mapping_ShowOverallInsteadOfCurrentLevelRemainingTime)
			{
				return Geometry.TimeDisplayMode.Overall;
			}
			return Geometry.TimeDisplayMode.CurrentLevel;
		}
		void raiseResultChanged()
		{
			var h = this.ResultChanged;
			if (h != null) h();
		}
		public Geometry.TimeDisplayMode Result
		{
			get => mode;
			set
			{
				// The setter leaves mode unchanged, since only the PropertyChanged handler updates
				// it. Result therefore shows the new value only after AppSettings reports the
				// write.
				var showOverall = value == Geometry.TimeDisplayMode.Overall;
				MainWindow.AppSettings.Mapping_ShowOverallInsteadOfCurrentLevelRemainingTime = showOverall;
			}
		}
		public event System.Action ResultChanged;
		public void Dispose()
		{
			MainWindow.AppSettings.PropertyChanged -= IPropertyChanged_PropertyChanged;
		}
	}
}
