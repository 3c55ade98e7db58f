/*
 * Creates a HandleTracker for each section item passed to LookupPort, handing it the focus, step
 * control, undo controller and hit-test slider this factory was built with.
 */
namespace LineArrayPlugin
{
	internal class HandleTrackerFactory : IPortLookup
	{
		private readonly IExtentSource m_focus;
		private readonly IStepControl m_sourceEditController;
		private readonly IChannelIndices m_undoController;
		private readonly ISlider m_xyHitTestController;

		public HandleTrackerFactory(
			IExtentSource focus,
			IStepControl sourceEditController,
			IChannelIndices undoController,
			ISlider xyHitTestController)
		{
			this.m_focus = focus;
			this.m_sourceEditController = sourceEditController;
			this.m_undoController = undoController;
			this.m_xyHitTestController = xyHitTestController;
		}

		/// <summary>
		/// Every call returns a new tracker that subscribes to the section's events in its
		/// constructor; disposing that tracker detaches those handlers.
		/// </summary>
		public IHandlerBase LookupPort(ISectionItem system)
		{
			return new HandleTracker(
				system, this.m_focus, this.m_sourceEditController, this.m_undoController, this.m_xyHitTestController);
		}
	}
}
