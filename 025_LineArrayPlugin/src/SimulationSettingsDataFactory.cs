namespace LineArrayPlugin
{
	/// <summary>
	/// Factory to create <see cref="SimulationSettingsData"/>.
	/// </summary>
	internal class SimulationSettingsDataFactory : IControllerFactory
	{
		/// <summary>
		/// Creates a new data object.
		/// </summary>
		/// <returns>The data object.</returns>
		public IEnabledSource Create()
		{
			// A new instance on every call; nothing is shared between callers.
			return new SimulationSettingsData();
		}
	}
}
