/*
 * Exposes the summation limit frequency as Value and the complex-summation flag as IsLocked. Both
 * are stored in MainWindow.AppSettings and read live on each access.
 */
using System;

namespace LineArrayPlugin
{
	internal class SoundPressureSettings : IValueSource
	{
		public double Value
		{
			get
			{
				return MainWindow.AppSettings.SoundPressureSummationLimitFrequency;
			}
			set
			{
				// Zero is accepted, and only a negative frequency throws, before the setting is
				// changed.
				if (value < 0.0)
				{
					throw new ArgumentException("The Frequency can not be negativ.");
				}

				MainWindow.AppSettings.SoundPressureSummationLimitFrequency = value;
				EventHelper.Raise(ValueChanged);
			}
		}


		public bool IsLocked
		{
			get
			{
				return MainWindow.AppSettings.SoundPressureSummationComplexSummationEnabled;
			}
			set
			{
				MainWindow.AppSettings.SoundPressureSummationComplexSummationEnabled = value;
				// The flag shares ValueChanged with the frequency, so listeners cannot tell which
				// of the two changed.
				EventHelper.Raise(ValueChanged);
			}
		}


		public event Action ValueChanged;
	}
}
