using System;

namespace LineArrayPlugin
{
	/// <summary>
	/// Factory that binds zone mapping aggregators to a calculation progress.
	/// </summary>
	internal class ZoneMappingAggregatorFactory : IBinderHandle
	{
		/// <summary>
		/// These dependencies are shared by every aggregator this factory binds.
		/// </summary>
		private readonly ICalculatorHost mappingBitmapsWorker;
		private readonly IChannelSource mappingPointsFactory;
		private readonly IParameterSet mappingSettings;
		private readonly IWorkerFactoryProvider directSoundCalculatorFactory;
		private readonly IItemCollection2<IItemContainer> audienceZones;
		private readonly ISelectableItem colorSpectrumHelper;
		private readonly IWorkerLauncher directSoundCalculationChainFactory;
		private readonly IWorkerProvider levelSpectraDataObjectFactory;
		private readonly IChannelMerger agentFactory;
		private readonly IChangeSource mappingLevelsWorker;
		private readonly IMeasurement mappingResolutionSettings;
		private readonly IEnabledSource simulationSettingsDataObject;
		private readonly IEntryFactory2 surfaceFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="ZoneMappingAggregatorFactory" /> class.
		/// </summary>
		/// <param name="surfaceFactory">The surface factory.</param>
		/// <param name="audienceZones">The audience zones.</param>
		/// <param name="mappingLevelsWorker">The mapping levels worker.</param>
		/// <param name="mappingBitmapsWorker">The mapping bitmaps worker.</param>
		/// <param name="colorSpectrumHelper">The color spectrum helper.</param>
		/// <param name="mappingResolutionSettings">The mapping resolution settings.</param>
		/// <param name="mappingPointsFactory">The mapping points factory.</param>
		/// <param name="agentFactory">The agent factory.</param>
		/// <param name="levelSpectraDataObjectFactory">The level spectra data object factory.</param>
		/// <param name="directSoundCalculationChainFactory">The direct sound calculation chain factory.</param>
		/// <param name="simulationSettingsDataObject">The simulation settings data object.</param>
		/// <param name="mappingSettings">The mapping settings.</param>
		/// <param name="directSoundCalculatorFactory">The direct sound calculator factory.</param>
		public ZoneMappingAggregatorFactory(IEntryFactory2 surfaceFactory, IItemCollection2<IItemContainer> audienceZones, IChangeSource mappingLevelsWorker, ICalculatorHost mappingBitmapsWorker, ISelectableItem colorSpectrumHelper, IMeasurement mappingResolutionSettings, IChannelSource mappingPointsFactory, IChannelMerger agentFactory, IWorkerProvider levelSpectraDataObjectFactory, IWorkerLauncher directSoundCalculationChainFactory, IEnabledSource simulationSettingsDataObject, IParameterSet mappingSettings, IWorkerFactoryProvider directSoundCalculatorFactory)
		{
			// No null checks are done here; a null dependency surfaces as ArgumentNullException
			// from ZoneMappingAggregator on the first Bind.
			this.surfaceFactory = surfaceFactory;
			this.audienceZones = audienceZones;
			this.mappingLevelsWorker = mappingLevelsWorker;
			this.mappingBitmapsWorker = mappingBitmapsWorker;
			this.colorSpectrumHelper = colorSpectrumHelper;
			this.mappingResolutionSettings = mappingResolutionSettings;
			this.mappingPointsFactory = mappingPointsFactory;
			this.agentFactory = agentFactory;
			this.levelSpectraDataObjectFactory = levelSpectraDataObjectFactory;
			this.directSoundCalculationChainFactory = directSoundCalculationChainFactory;
			this.simulationSettingsDataObject = simulationSettingsDataObject;
			this.mappingSettings = mappingSettings;
			this.directSoundCalculatorFactory = directSoundCalculatorFactory;
		}

		/// <summary>
		/// Each call creates an aggregator that immediately starts a chain for every area in the
		/// existing zones. The caller owns it and must dispose it to stop those chains.
		/// </summary>
		public System.IDisposable Bind(IAttachable aggregatedProgress)
		{
			// aggregatedProgress is the only per-call argument.
			return new ZoneMappingAggregator(surfaceFactory, audienceZones, mappingLevelsWorker, mappingBitmapsWorker, colorSpectrumHelper, mappingResolutionSettings, mappingPointsFactory, agentFactory, levelSpectraDataObjectFactory, directSoundCalculationChainFactory, simulationSettingsDataObject, aggregatedProgress, mappingSettings, directSoundCalculatorFactory);
		}
	}
}
