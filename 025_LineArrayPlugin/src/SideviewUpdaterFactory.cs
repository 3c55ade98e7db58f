namespace LineArrayPlugin
{
	/// <summary>
	/// Factory that creates sideview bitmap updaters.
	/// </summary>
	internal class SideviewUpdaterFactory : ITracker
	{
		/// <summary>
		/// These dependencies are shared by every updater this factory creates.
		/// </summary>
		private readonly ISelectableItem colorSpectrum;
		private readonly IWorkerLauncher directSoundCalculationChainFactory;
		private readonly IWorkerFactoryProvider directSoundCalculatorFactory;
		private readonly IWorkerProvider levelSpectraDataObjectFactory;
		private readonly IChannelData mappingPointsDataObject;
		private readonly IMeasurement mappingResolutionSettings;
		private readonly IParameterSet mappingSettings;
		private readonly IChangeSource computeMappingLevelsWorker;
		private readonly IRegistry createSideviewMappingBitmapsWorker;
		private readonly IEnabledSource simulationSettingsDataObject;

		/// <summary>
		/// Initializes a new instance of the <see cref="SideviewUpdaterFactory" /> class.
		/// </summary>
		/// <param name="createSideviewMappingBitmapsWorker">The create sideview mapping bitmaps worker.</param>
		/// <param name="computeMappingLevelsWorker">The compute mapping levels worker.</param>
		/// <param name="colorSpectrum">The color spectrum.</param>
		/// <param name="mappingResolutionSettings">The mapping resolution settings.</param>
		/// <param name="mappingSettings">The mapping settings.</param>
		/// <param name="mappingPointsDataObject">The mapping points data object.</param>
		/// <param name="levelSpectraDataObjectFactory">The level spectra data object factory.</param>
		/// <param name="simulationSettingsDataObject">The simulation settings data object.</param>
		/// <param name="directSoundCalculationChainFactory">The direct sound calculation chain factory.</param>
		/// <param name="directSoundCalculatorFactory">The direct sound calculator factory.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <para><paramref name="createSideviewMappingBitmapsWorker"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="computeMappingLevelsWorker"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="colorSpectrum"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingResolutionSettings"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingSettings"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingPointsDataObject"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="levelSpectraDataObjectFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="simulationSettingsDataObject"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="directSoundCalculationChainFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="directSoundCalculatorFactory"/> is <see langword="null"/>.</para>
		/// </exception>
		public SideviewUpdaterFactory(IRegistry createSideviewMappingBitmapsWorker, IChangeSource computeMappingLevelsWorker, ISelectableItem colorSpectrum, IMeasurement mappingResolutionSettings, IParameterSet mappingSettings, IChannelData mappingPointsDataObject, IWorkerProvider levelSpectraDataObjectFactory, IEnabledSource simulationSettingsDataObject, IWorkerLauncher directSoundCalculationChainFactory, IWorkerFactoryProvider directSoundCalculatorFactory)
		{
			// Null dependencies are rejected here, at construction, instead of at the first Track
			// call.
			Guard.NotNull(createSideviewMappingBitmapsWorker, "createSideviewMappingBitmapsWorker");
			Guard.NotNull(computeMappingLevelsWorker, "computeMappingLevelsWorker");
			Guard.NotNull(colorSpectrum, "colorSpectrum");
			Guard.NotNull(mappingResolutionSettings, "mappingResolutionSettings");
			Guard.NotNull(mappingSettings, "mappingSettings");
			Guard.NotNull(mappingPointsDataObject, "mappingPointsDataObject");
			Guard.NotNull(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
			Guard.NotNull(simulationSettingsDataObject, "simulationSettingsDataObject");
			Guard.NotNull(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
			Guard.NotNull(directSoundCalculatorFactory, "directSoundCalculatorFactory");

			this.createSideviewMappingBitmapsWorker = createSideviewMappingBitmapsWorker;
			this.computeMappingLevelsWorker = computeMappingLevelsWorker;
			this.colorSpectrum = colorSpectrum;
			this.mappingResolutionSettings = mappingResolutionSettings;
			this.mappingSettings = mappingSettings;
			this.mappingPointsDataObject = mappingPointsDataObject;
			this.levelSpectraDataObjectFactory = levelSpectraDataObjectFactory;
			this.simulationSettingsDataObject = simulationSettingsDataObject;
			this.directSoundCalculationChainFactory = directSoundCalculationChainFactory;
			this.directSoundCalculatorFactory = directSoundCalculatorFactory;
		}

		/// <summary>
		/// Each call creates a new SideviewBitmapUpdater that starts its own calculation chain
		/// straight away. The caller owns the result and must dispose it to stop that chain and
		/// detach the mapping setting handlers.
		/// </summary>
		public System.IDisposable Track(ITouchTarget calculationProgress)
		{
			// calculationProgress is the only per-call argument. CreateFactory is called on every
			// Track, so each updater receives whatever the provider returns at that time.
			return new SideviewBitmapUpdater(createSideviewMappingBitmapsWorker, computeMappingLevelsWorker, colorSpectrum, mappingResolutionSettings, mappingSettings, mappingPointsDataObject, levelSpectraDataObjectFactory, simulationSettingsDataObject, directSoundCalculationChainFactory, calculationProgress, directSoundCalculatorFactory.CreateFactory());
		}
	}
}
