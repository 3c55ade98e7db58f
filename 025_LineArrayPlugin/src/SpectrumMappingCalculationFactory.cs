/*
 * Creates SpectrumMappingCalculation instances that share the air properties, result frequencies,
 * resampling helper, summation settings and GUI framework given once to the factory. The target
 * points, settings, output, progress, direct sound calculator, always-on flag and priority come
 * with each Create call. Unless updates are suspended, the new calculation starts inside its
 * constructor, so work can begin as soon as Create returns.
 */
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Factory class to create <see cref="SpectrumMappingCalculation"/>
    /// </summary>
    internal class SpectrumMappingCalculationFactory : IProcessFactory
    {
        private readonly IBoundsSource airPropertiesDataObject;
        private readonly GuiFramework guiFramework;
        private readonly IPointTransformer resampleHelper;
        private readonly IValueSource2 resultFrequenciesDataObject;
        private readonly IThresholdSource soundPressureSummationSettingsDataObject;

        public SpectrumMappingCalculationFactory
        (
            IBoundsSource airPropertiesDataObject,
            IValueSource2 resultFrequenciesDataObject,
            IPointTransformer resampleHelper,
            IThresholdSource soundPressureSummationSettingsDataObject,
            GuiFramework guiFramework
        )
        {
            // The shared objects are stored without checks here; the calculation's constructor
            // passes each of them to Guard.EnsureIsNotNull.
            this.airPropertiesDataObject = airPropertiesDataObject;
            this.resultFrequenciesDataObject = resultFrequenciesDataObject;
            this.resampleHelper = resampleHelper;
            this.soundPressureSummationSettingsDataObject = soundPressureSummationSettingsDataObject;
            this.guiFramework = guiFramework;
        }

        public IProcessSession Create(
           IChannelData targetPoints,
           IEnabledSource settings,
           IItemWorker outputSpectra,
           ITouchTarget calculationProgress,
           IWorkerFactory directSoundCalculator,
           bool isAlwaysOn,
           System.Threading.ThreadPriority threadPriority)
        {
            Guard.EnsureIsNotNull(targetPoints, nameof(targetPoints));
            Guard.EnsureIsNotNull(settings, nameof(settings));
            Guard.EnsureIsNotNull(outputSpectra, nameof(outputSpectra));
            Guard.EnsureIsNotNull(calculationProgress, nameof(calculationProgress));
            Guard.EnsureIsNotNull(directSoundCalculator, nameof(directSoundCalculator));
            Guard.EnsureIsNotNull(threadPriority, nameof(threadPriority));

            // The argument order must match the constructor. With isAlwaysOn set, the constructor
            // also queues an update request with a 300 ms timeout.
            return new SpectrumMappingCalculation(
                targetPoints,
                airPropertiesDataObject,
                settings,
                resultFrequenciesDataObject,
                resampleHelper,
                outputSpectra,
                soundPressureSummationSettingsDataObject,
                calculationProgress,
                guiFramework,
                directSoundCalculator,
                isAlwaysOn,
                threadPriority);
        }
    }
}
