namespace LineArrayPlugin
{
	/// <summary>
	/// Simulation settings data object that is always in effect.
	/// </summary>
	internal class SimulationSettingsData : DataObjectBase, IEnabledSource, IChangeNotifier
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SimulationSettingsData" /> class.
		/// </summary>
		public SimulationSettingsData() : base(S4.ObjectModel.Interfaces.DataObjectType.ToolTrace)
		{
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
				// Constant, so this object has no state that could ever change.
				return true;
			}
		}
	}
}
