/*
 * Builds a ReceiverInsertTool for a placed item. Each tool combines the item and the options given
 * in that call with the focus, placement writer, container collection, hit tester and hit-test
 * slider fixed at construction. The factory keeps no per-item state, so every ConnectPort call
 * yields a separate tool.
 */
namespace LineArrayPlugin
{
	/// <summary>
	/// Creates receiver insert tools for placed items.
	/// </summary>
	internal class ModeFactory : IPortConnector
	{
		private readonly IExtentSource m_focus;
		private readonly IPlacementWriter m_erroroutCalculations;
		private readonly IItemCollection2<IItemContainer> m_visualScalings;
		private readonly IHitTester m_waveguideCollisionCalculator;
		private readonly ISlider m_xyHitTestController;

		public ModeFactory(
				IExtentSource focus,
				IPlacementWriter erroroutCalculations,
				IItemCollection2<IItemContainer> visualScalings,
				IHitTester waveguideCollisionCalculator,
				ISlider xyHitTestController)
		{
			this.m_focus = focus;
			this.m_erroroutCalculations = erroroutCalculations;
			this.m_visualScalings = visualScalings;
			this.m_waveguideCollisionCalculator = waveguideCollisionCalculator;
			this.m_xyHitTestController = xyHitTestController;
		}


		/// <summary>
		/// The simulation options go between the container collection and the hit tester in this
		/// argument list, which differs from the order of the fields.
		/// </summary>
		public IRefreshablePort ConnectPort(IPlacedItem location, ElementOptions simulationOptions)
		{
			return new ReceiverInsertTool(
				location, m_focus, m_erroroutCalculations, m_visualScalings, simulationOptions, m_waveguideCollisionCalculator, m_xyHitTestController);
		}
	}
}
