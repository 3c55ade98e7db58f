namespace LineArrayPlugin
{
	/// <summary>
	/// Creates the tools that draw a new audience area into an audience zone (the placement mode's
	/// port).
	/// </summary>
	internal class TiltHandleToolFactory : IPortProvider
	{
		private readonly IGeometryCalculator m_calculator;
		private readonly IStepControl m_updateSuspender;
		private readonly IPointTransform m_pointTransform;
		private readonly ISlider m_slider;

		public TiltHandleToolFactory(
				IGeometryCalculator calculator,
				IStepControl updateSuspender,
				IPointTransform pointTransform,
				ISlider slider)
		{
			this.m_calculator = calculator;
			this.m_updateSuspender = updateSuspender;
			this.m_pointTransform = pointTransform;
			this.m_slider = slider;
		}

		/// <summary>
		/// Each call builds a new TiltHandleTool for the given zone with the factory's shared
		/// dependencies.
		/// </summary>
		public IUpdatablePort GetPort(IItemContainer container)
		{
			return new TiltHandleTool(container, m_calculator, m_updateSuspender, m_pointTransform, m_slider);
		}
	}
}
