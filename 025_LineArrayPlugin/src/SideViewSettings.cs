/*
 * Exposes side-view flags and pixel-distance bounds from AppSettings as an IBoundsSetting. The
 * boolean properties read AppSettings on each access. TopValue and BottomValue return the minimum
 * and maximum pixel distances captured once in the constructor. The PropertyChanged handler maps
 * four setting names to four events, and Dispose unsubscribes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
namespace LineArrayPlugin
{
	[Export]
	class SideViewSettings : IBoundsSetting, IDisposable
	{
		readonly double maxPixelDistance;
		readonly double minPixelDistance;
		public SideViewSettings()
		{
			MainWindow.AppSettings.PropertyChanged += IPropertyChanged_PropertyChanged;
			this.minPixelDistance = MainWindow.AppSettings.LevelPlotMinPixelDistance;
			this.maxPixelDistance = MainWindow.AppSettings.LevelPlotMaxPixelDistance;
		}
		private void IPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// HasTop pairs with TopChanged, HasBottom with BottomChanged, IsLocked with
			// TopValueChanged and IsEnabled with BottomValueChanged. The pixel distances raise no
			// event because they are never reread.
			if (e.PropertyName == "SideView_SoundSourceShowBehind") { EventHelper.Raise(TopChanged); }
			if (e.PropertyName == "ShowSideLevelLines") { EventHelper.Raise(BottomChanged); }
			if (e.PropertyName == "DisableSideViewAudienceAreaFrontBackIndicators") { EventHelper.Raise(TopValueChanged); }
			if (e.PropertyName == "ShowSideOriginIndicator") { EventHelper.Raise(BottomValueChanged); }
		}
		public bool HasTop => MainWindow.AppSettings.SideView_SoundSourceShowBehind;
		public event System.Action TopChanged;
		public bool IsEnabled => MainWindow.AppSettings.ShowSideOriginIndicator;
		public event System.Action BottomChanged;
		public bool HasBottom => MainWindow.AppSettings.ShowSideLevelLines;
		public double TopValue => this.minPixelDistance;
		public double BottomValue => this.maxPixelDistance;
		/// <summary>
		/// The flag is inverted: IsLocked is true when the audience-area front/back indicators are
		/// not disabled.
		/// </summary>
		public bool IsLocked => !MainWindow.AppSettings.DisableSideViewAudienceAreaFrontBackIndicators;
		public event System.Action TopValueChanged;
		public event System.Action BottomValueChanged;
		public void Dispose()
		{
			MainWindow.AppSettings.PropertyChanged -= IPropertyChanged_PropertyChanged;
		}
	}
}
