using System;

namespace LineArrayPlugin
{
	/// <summary>
	/// Sound pressure summation data object representing an <see cref="IValueSource"/>.
	/// </summary>
	internal class SummationSettingsDataObject : DataObjectBase, IThresholdSource, IChangeNotifier
	{
		private readonly IValueSource soundPressureSummationSettings;
		private Action changed;
		private bool isActive;
		private double threshold;

		/// <summary>
		/// Initializes a new instance of the <see cref="SummationSettingsDataObject"/> class.
		/// </summary>
		/// <param name="soundPressureSummationSettings">The sound pressure summation settings.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="soundPressureSummationSettings"/> is <see langword="null"/>.</para>
		/// </exception>
		public SummationSettingsDataObject(IValueSource soundPressureSummationSettings) : base(S4.ObjectModel.Interfaces.DataObjectType.ToolTrace)
		{
			// Assigned before the null check, but a null argument still throws, so no instance is
			// produced.
			this.soundPressureSummationSettings = soundPressureSummationSettings;

			if (soundPressureSummationSettings == null)
			{
				throw new ArgumentNullException("soundPressureSummationSettings");
			}

			// The settings are read once up front, so IsActive and Threshold hold values before
			// the first change.
			ReadSettings();
			this.soundPressureSummationSettings.ValueChanged += OnValueChanged;
			Changed = xerj;
		}

		private void ReadSettings()
		{
			// IsActive and Threshold are snapshots that are refreshed only on ValueChanged.
			IsActive = soundPressureSummationSettings.IsLocked;
			Threshold = soundPressureSummationSettings.Value;
		}

		private void OnValueChanged()
		{
			// The settings are re-read before Changed, so listeners see the new values.
			ReadSettings();

			Changed();
		}

		/// <summary>
		/// Gets the on changed action.
		/// </summary>
		/// <value>
		/// The on changed action.
		/// </value>
		public System.Action Changed
		{
			get
			{
				return changed;
			}
			set
			{
				changed = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the summation setting is active.
		/// </summary>
		/// <value>
		/// <c>true</c> if the summation setting is active; otherwise, <c>false</c>.
		/// </value>
		public bool IsActive
		{
			get
			{
				return isActive;
			}

			private set
			{
				isActive = value;
			}
		}

		/// <summary>
		/// Gets the summation threshold.
		/// </summary>
		/// <value>
		/// The summation threshold.
		/// </value>
		public double Threshold
		{
			get
			{
				return threshold;
			}

			private set
			{
				threshold = value;
			}
		}
	}
}
