using System;

namespace LineArrayPlugin
{
	/// <summary>
	/// Data object that tells whether mapping is in effect according to the mapping settings.
	/// </summary>
	internal class MappingSettingsDataObject : DataObjectBase, IEnabledSource, IChangeNotifier
	{
		private readonly IParameterSet mappingSettings;
		private Action changed;

		/// <summary>
		/// Initializes a new instance of the <see cref="MappingSettingsDataObject" /> class.
		/// </summary>
		/// <param name="mappingSettings">The mapping settings.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="mappingSettings"/> is <see langword="null"/>.</para>
		/// </exception>
		public MappingSettingsDataObject(IParameterSet mappingSettings) : base(S4.ObjectModel.Interfaces.DataObjectType.ToolTrace)
		{
			CheckMappingSettings(mappingSettings);
			// Changed starts as xerj, so OnModeChanged has a target before any listener replaces
			// it.
			Changed = xerj;
			this.mappingSettings = mappingSettings;
			// Only ModeChanged is forwarded; the other setting events do not reach Changed.
			this.mappingSettings.ModeChanged += OnModeChanged;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in effect.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if this instance is in effect; otherwise, <see langword="false"/>.
		/// </value>
		public bool IsEnabled
		{
			get
			{
				// Read live on every get, not stored.
				return mappingSettings.IsMuted;
			}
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
				// Assigning replaces the single listener instead of adding one. It must not be set
				// to null, because OnModeChanged invokes it unchecked.
				changed = value;
			}
		}

		/// <summary>
		/// Checks the mapping settings.
		/// </summary>
		/// <param name="mappingSettings">The mapping settings.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="mappingSettings"/> is <see langword="null"/>.</para>
		/// </exception>
		private static void CheckMappingSettings(IParameterSet mappingSettings)
		{
			if (mappingSettings == null)
			{
				throw new ArgumentNullException("mappingSettings");
			}
		}

		/// <summary>
		/// Handles the <see cref="IParameterSet.ModeChanged"/> event.
		/// </summary>
		private void OnModeChanged()
		{
			Changed.Invoke();
		}
	}
}
