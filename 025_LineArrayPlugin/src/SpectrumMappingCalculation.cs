using Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LineArrayPlugin
{
    using PathSegment = LevelSpectrum;
    using Scalar = ComplexNumber;

    /// <summary>
    /// Implementation of a level mapping calculator.
    /// </summary>
    internal class SpectrumMappingCalculation : DataSink, IProcessSession, IDataObjectLink, IDisposable
    {
        /// <summary>
        /// Work proceeds one area at a time, and within an area one group of target points at a
        /// time. Every group is calculated from every registered active sound source before its
        /// levels are published.
        /// </summary>
        private const int calculationTimeoutMilliseconds = 300;
        private const int MaximumNumberParallelTasks = 100;
        /// <summary>
        /// Shared by all instances and read only in the constructor.
        /// </summary>
        private static bool updatesSuspended;
        private readonly IWorkerFactory directSoundCalculator;
        private readonly Dictionary<ISourceItem, SpectraAndDelays> activeSoundSources = new Dictionary<ISourceItem, SpectraAndDelays>();
        private readonly object accessActiveSoundSources = new object();
        private readonly Dictionary<IDeviceInfo, double[]> levelSpectraResult = new Dictionary<IDeviceInfo, double[]>();
        private readonly Dictionary<IDeviceInfo, SoundPath> directSoundResults = new Dictionary<IDeviceInfo, SoundPath>();
        private readonly IChannelData mappingPointsDataObject;
        private readonly IItemWorker levelSpectraDataObject;
        private readonly IPointTransformer resampleHelper;
        private readonly IValueSource2 resultFrequenciesDataObject;
        private readonly ITouchTarget calculationProgress;
        private readonly IBoundsSource airPropertiesDataObject;
        private readonly IThresholdSource soundPressureSummationSettingsDataObject;
        private readonly IEnabledSource simulationSettingsDataObject;
        private readonly GuiFramework guiFramework;
        private readonly Scalar distanceForLevelReductionChange = new Scalar(2.828427);
        private readonly bool isAlwaysOn;
        private int transitionIndex;
        private float previousPercentageIntegral;
        private float previousPercentageHistogram;

        /// <summary>
        /// Gets or sets a Boolean value indicating whether newly created calculations are not started automatically
        /// ( <c>true</c> ) or are started right away ( <c>false</c> ).
        /// </summary>
        public static bool UpdatesSuspended { get => updatesSuspended; set => updatesSuspended = value; }
        private bool isCancelled => IsTerminating || isAlwaysOn;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectrumMappingCalculation"/> class.
        /// </summary>
        /// <param name="mappingPointsDataObject">Mapping points data object which are the target points for the
        /// level mapping calculation.</param>
        /// <param name="airPropertiesDataObject">Air properties data object with information about the attenuation
        /// of air.</param>
        /// <param name="simulationSettingsDataObject">Settings that the level mapping calculation shall use.</param>
        /// <param name="resultFrequenciesDataObject">The frequencies which the calculation should calculate.</param>
        /// <param name="resampleHelper">The provider for resampling of level spectra.</param>
        /// <param name="levelSpectraDataObject">The level spectra data object to use.</param>
        /// <param name="soundPressureSummationSettingsDataObject">Settings how the sound field of active sound sources should be
        /// used during the level mapping calculation.</param>
        /// <param name="calculationProgress">Calculation progress to inform about the progress of the level mapping calculation.</param>
        /// <param name="guiFramework">Gui framework.</param>
        /// <param name="directSoundCalculator">Calculator for the direct sound.</param>
        /// <param name="isAlwaysOn">A value indicating whether a calculator is used in the Always On feature.</param>
        /// <param name="priority">The calculation priority.</param>
        public SpectrumMappingCalculation(
            IChannelData mappingPointsDataObject,
            IBoundsSource airPropertiesDataObject,
            IEnabledSource simulationSettingsDataObject,
            IValueSource2 resultFrequenciesDataObject,
            IPointTransformer resampleHelper,
            IItemWorker levelSpectraDataObject,
            IThresholdSource soundPressureSummationSettingsDataObject,
            ITouchTarget calculationProgress,
            GuiFramework guiFramework,
            IWorkerFactory directSoundCalculator,
            bool isAlwaysOn,
            ThreadPriority priority)
            : base(levelSpectraDataObject)
        {
            Guard.EnsureIsNotNull(mappingPointsDataObject, nameof(mappingPointsDataObject));
            Guard.EnsureIsNotNull(airPropertiesDataObject, nameof(airPropertiesDataObject));
            Guard.EnsureIsNotNull(simulationSettingsDataObject, nameof(simulationSettingsDataObject));
            Guard.EnsureIsNotNull(resultFrequenciesDataObject, nameof(resultFrequenciesDataObject));
            Guard.EnsureIsNotNull(resampleHelper, nameof(resampleHelper));
            Guard.EnsureIsNotNull(levelSpectraDataObject, nameof(levelSpectraDataObject));
            Guard.EnsureIsNotNull(soundPressureSummationSettingsDataObject, nameof(soundPressureSummationSettingsDataObject));
            Guard.EnsureIsNotNull(calculationProgress, nameof(calculationProgress));
            Guard.EnsureIsNotNull(guiFramework, nameof(guiFramework));
            Guard.EnsureIsNotNull(directSoundCalculator, nameof(directSoundCalculator));
            Guard.EnsureIsNotNull(priority, nameof(priority));

            this.mappingPointsDataObject = mappingPointsDataObject;
            this.airPropertiesDataObject = airPropertiesDataObject;
            this.simulationSettingsDataObject = simulationSettingsDataObject;
            this.resultFrequenciesDataObject = resultFrequenciesDataObject;
            this.resampleHelper = resampleHelper;
            this.levelSpectraDataObject = levelSpectraDataObject;
            this.soundPressureSummationSettingsDataObject = soundPressureSummationSettingsDataObject;
            this.calculationProgress = calculationProgress;
            this.guiFramework = guiFramework;
            this.directSoundCalculator = directSoundCalculator;
            ThreadPriority = priority;

            DependOn(this.airPropertiesDataObject);
            DependOn(this.mappingPointsDataObject);
            DependOn(simulationSettingsDataObject);
            DependOn(this.resultFrequenciesDataObject);
            DependOn(this.soundPressureSummationSettingsDataObject);

            if (isAlwaysOn)
            {
                // Always-on calculators queue an update request with the 300 ms timeout before the
                // start below.
                EnqueueUpdateRequest(calculationTimeoutMilliseconds);
            }

            // While updates are suspended, the instance is built with its dependencies registered
            // but is not started.
            if (!UpdatesSuspended)
            {
                Start();
            }
        }

        /// <summary>
        /// Register to receive a level spectra of an active sound source for calculation of a mapping.
        /// </summary>
        /// <param name="activeSoundSource">Active sound source for which to register</param>
        /// <param name="levelSpectra">The level spectra for the active sound source to register.</param>
        public void Process(ISourceItem activeSoundSource, SpectraAndDelays levelSpectra)
        {
            // This is the same lock GetActiveSoundSourcesCopy takes, so a running update never
            // sees a half-changed registry.
            lock (accessActiveSoundSources)
            {
                DependOn(activeSoundSource);
                DependOn(levelSpectra.SpectraDataObject);
                DependOn(levelSpectra.SoundSourceDelays);
                // Registering the same source again replaces its spectra and delays.
                activeSoundSources[activeSoundSource] = levelSpectra;
            }
        }

        /// <summary>
        /// Unregister an active sound source.
        /// </summary>
        /// <param name="activeSoundSource">The active sound source to unregister</param>
        public void Cancel(ISourceItem activeSoundSource)
        {
            lock (accessActiveSoundSources)
            {
                FreeFrom(activeSoundSource);
                // Throws KeyNotFoundException for a source never registered through Process, after
                // FreeFrom on the previous line has already run.
                FreeFrom(activeSoundSources[activeSoundSource].SpectraDataObject);
                FreeFrom(activeSoundSources[activeSoundSource].SoundSourceDelays);
                activeSoundSources.Remove(activeSoundSource);
            }
        }

        private void EnsureUiNotifiedDirectSoundCalculationIterationFinishedHistogram(float percentageHistogram)
        {
            // Cumulative fraction of the current area, reset for every area, passed to the GUI
            // thread.
            guiFramework.Invoke(() => calculationProgress.ScaleBy(percentageHistogram));
        }

        /// <summary>
        /// Notifies the UI that one sub iteration has finished
        /// </summary>
        private void EnsureUiNotifiedDirectSoundCalculationIterationFinishedIntegral(float percentageIntegral)
        {
            // Cumulative fraction of all target points, reset once per update.
            guiFramework.Invoke(() => calculationProgress.MoveBy(percentageIntegral));
        }

        protected override void Terminate() { }

        protected override void UpdateSink(IList<IDataSource> changedDataObjects)
        {
            // Work on a snapshot, so Process and Cancel on other threads cannot change the
            // dictionary while it is enumerated below.
            var activeSoundSourcesCopy = GetActiveSoundSourcesCopy();

            try
            {
                // Nothing is calculated without sources, when the sources' spectra use differing
                // frequency grids, or when the simulation is disabled. The emptiness test must
                // come first, because the frequency check calls First().
                if (!activeSoundSourcesCopy.Any() ||
                    HasMissingSpectrumInActiveSoundSources(activeSoundSourcesCopy) ||
                    !simulationSettingsDataObject.IsEnabled)
                {
                    return;
                }

                EnsureUiNotifiedCalculationStarted();

                levelSpectraDataObject.ResetResults();

                // Must run before the area loop, because UpdateActiveSoundSources reads
                // transitionIndex.
                DetermineIndicesForFrequencies();

                var updatedActiveSoundSourcesList = new List<IDeviceInfo>();
                var areas = GetAreas();
                var targetPoints = mappingPointsDataObject.Items;

                // Overall progress runs across all areas, so it is reset here and not per area.
                previousPercentageIntegral = 0;

                foreach (var area in areas)
                {
                    EnsureUiNotifiedFrequencyStepStarted();

                    if (CalculateLevelSpectraForArea(targetPoints, area, activeSoundSourcesCopy, updatedActiveSoundSourcesList))
                    {
                        EnsureUiNotifiedCalculationAborted();
                        return;
                    }

                    // Publishes the points of all areas finished so far. ToList hands over a
                    // separate list, so later AddRange calls do not alter what was published.
                    levelSpectraDataObject.SetItems(updatedActiveSoundSourcesList.ToList());

                    levelSpectraDataObject.NotifyUpdated();
                }

                // Each group clears the previous group's results itself, so only the last group's
                // results remain to be released here.
                FreePreviousResults();
                EnsureUiNotifiedCalculationFinished();
            }
            catch (Exception)
            {
                // Any exception during the update ends here, resets the always-on results and ends
                // the progress display.
                EnsureUiNotifiedCalculationAborted();
                EnsureUiNotifiedCalculationFinished();
            }
        }

        private void EnsureUiNotifiedCalculationAborted()
        {
            levelSpectraDataObject.ResetAlwaysOnResults();
        }

        /// <summary>
        /// Calculates the results for all target points of one area, group by group.
        /// </summary>
        /// <param name="targetPoints">All target points</param>
        /// <param name="area">The area whose target points are calculated</param>
        /// <param name="activeSoundSources">All active sound sources</param>
        /// <param name="updatedActiveSoundSources">Destination list for the calculated target points</param>
        /// <returns><c>true</c> if the calculation was aborted, otherwise <c>false</c>.</returns>
        private bool CalculateLevelSpectraForArea(
            IList<IDeviceInfo> targetPoints,
            Alignment4 area,
            Dictionary<ISourceItem, SpectraAndDelays> activeSoundSources,
            List<IDeviceInfo> updatedActiveSoundSources)
        {
            previousPercentageHistogram = 0;

            // A point belongs to the area given by the lowest set bit of its alignment, the same
            // reduction GetAreas uses.
            var targetPointsInArea = targetPoints
                .Where(targetPoint => TernaryStateExtensions.FindLowestSetBit(targetPoint.Alignment) == area)
                .ToList();
            var numberOfTargetPointsInArea = targetPointsInArea.Count;
            // A quarter of the area's points, at least 1 and at most 100. Example: 3 points give
            // groups of 1, 40 points give 10, and 1000 points give 100.
            var groupSize = Math.Min(Math.Max(1, numberOfTargetPointsInArea / 4), MaximumNumberParallelTasks);
            var groupIndex = 0;

            // The last group may be shorter: 11 points with a group size of 2 end in a group of 1.
            while (groupIndex < numberOfTargetPointsInArea)
            {
                var group = GetActiveSoundSourcesForThisIteration(targetPointsInArea, groupIndex, groupSize);

                if (CalculateLevelSpectraForGroup(group, activeSoundSources, numberOfTargetPointsInArea, targetPoints.Count, updatedActiveSoundSources))
                {
                    return true;
                }

                groupIndex += groupSize;
            }

            return false;
        }

        /// <summary>
        /// Calculates the results for a group of target points from all active sound sources.
        /// </summary>
        /// <param name="targetPointsInGroup">Target points of one group</param>
        /// <param name="activeSoundSources">All active sound sources</param>
        /// <param name="numberOfTargetPointsInArea">Number of target points in the current area</param>
        /// <param name="numberOfTargetPoints">Number of all target points</param>
        /// <param name="updatedActiveSoundSources">Destination list for the calculated target points</param>
        /// <returns><c>true</c> if the calculation was aborted, otherwise <c>false</c>.</returns>
        private bool CalculateLevelSpectraForGroup(
            IList<IDeviceInfo> targetPointsInGroup,
            Dictionary<ISourceItem, SpectraAndDelays> activeSoundSources,
            int numberOfTargetPointsInArea,
            int numberOfTargetPoints,
            List<IDeviceInfo> updatedActiveSoundSources)
        {
            // Float, so the divisions below are not integer divisions.
            var numberOfTargetPointsInGroup = (float)targetPointsInGroup.Count;
            // Each group advances progress by its share of points, split evenly over the sources.
            // Example: a group of 50 out of 200 points with 2 sources adds 0.125 to overall
            // progress per source.
            var stepSizeIntegral = numberOfTargetPointsInGroup / numberOfTargetPoints;
            var stepSizeHistogram = numberOfTargetPointsInGroup / numberOfTargetPointsInArea;

            // Clears the previous group's results, so only the points of this group are held at a
            // time.
            InitDirectSoundResultsDataStructures(activeSoundSources, targetPointsInGroup);

            foreach (var activeSoundSource in activeSoundSources.Keys)
            {
                // Cancellation is checked once per source, not within a source's calculation.
                if (isCancelled)
                {
                    EnsureUiNotifiedCalculationFinished();
                    return true;
                }

                if (CalculateLevelSpectrum(activeSoundSource, activeSoundSources[activeSoundSource], targetPointsInGroup))
                {
                    EnsureUiNotifiedCalculationFinished();
                    return true;
                }

                previousPercentageHistogram += stepSizeHistogram / activeSoundSources.Keys.Count;

                EnsureUiNotifiedDirectSoundCalculationIterationFinishedHistogram(previousPercentageHistogram);

                previousPercentageIntegral += stepSizeIntegral / activeSoundSources.Keys.Count;

                EnsureUiNotifiedDirectSoundCalculationIterationFinishedIntegral(previousPercentageIntegral);
            }

            // Levels are final only after every source has added its contribution, so this comes
            // after the loop.
            UpdateActiveSoundSources(targetPointsInGroup);
            updatedActiveSoundSources.AddRange(targetPointsInGroup);

            return false;
        }

        private static IList<IDeviceInfo> GetActiveSoundSourcesForThisIteration(List<IDeviceInfo> activeSoundSourcesInGroup, int groupIndex, int groupSize)
        {
            // Clamps the last range to the points that are left.
            var size = Math.Min(groupSize, activeSoundSourcesInGroup.Count - groupIndex);
            return activeSoundSourcesInGroup.GetRange(groupIndex, size);
        }

        private void InitDirectSoundResultsDataStructures(
            Dictionary<ISourceItem, SpectraAndDelays> activeSoundSourcesForFrequencyResult,
            IList<IDeviceInfo> targetPointsInGroup)
        {
            FreePreviousResults();

            foreach (var targetPoint in targetPointsInGroup)
            {
                // All sources share the frequencies of this first spectrum; UpdateSink has checked
                // this beforehand.
                directSoundResults[targetPoint] =
                    new SoundPath(activeSoundSourcesForFrequencyResult.Values.First().SpectraDataObject.Spectra.First().Frequencies);

                // One linear power accumulator per result frequency, starting at zero.
                levelSpectraResult[targetPoint] = new double[resultFrequenciesDataObject.Value.Count];
            }
        }

        private void FreePreviousResults()
        {
            levelSpectraResult.Clear();
            directSoundResults.Clear();
        }

        private Dictionary<ISourceItem, SpectraAndDelays> GetActiveSoundSourcesCopy()
        {
            lock (accessActiveSoundSources)
            {
                // Keys and values are the same objects as in the registry; only the dictionary is
                // new.
                return new Dictionary<ISourceItem, SpectraAndDelays>(activeSoundSources);
            }
        }

        /// <summary>
        /// Calculate spectra of the target points in the current group.
        /// </summary>
        /// <param name="activeSoundSource">Active sound source which is associated with the calculation job.</param>
        /// <param name="sourceSpectrumProvider">Level spectrum provider.</param>
        /// <param name="targetPointsInGroup">All target points in the current calculation group</param>
        /// <returns>
        ///   <c>true</c> if the calculation was cancelled, otherwise <c>false</c>.
        /// </returns>
        private bool CalculateLevelSpectrum(
            ISourceItem activeSoundSource,
            SpectraAndDelays sourceSpectrumProvider,
            IList<IDeviceInfo> targetPointsInGroup)
        {
            var levelSpectrum = sourceSpectrumProvider;
            var spectra = levelSpectrum.SpectraDataObject.Spectra;
            var inputSpectrumFrequencies = spectra.First().Frequencies;

            // The attenuations in the result are read by index, in the order of
            // targetPointsInGroup.
            var directSoundResult = directSoundCalculator.Prepare(
                activeSoundSource.Source,
                targetPointsInGroup,
                inputSpectrumFrequencies,
                spectra,
                levelSpectrum.SoundSourceDelays.GetValues(),
                airPropertiesDataObject.Bounds,
                resultFrequenciesDataObject.Value);

            CalculateDirectSoundForTargetPoints(activeSoundSource, targetPointsInGroup, directSoundResult);

            return false;
        }

        private void CalculateDirectSoundForTargetPoints(
            ISourceItem activeSoundSource,
            IList<IDeviceInfo> targetPoints,
            CalculationResult directSoundResult)
        {
            for (var i = 0; i < targetPoints.Count; ++i)
            {
                var targetPoint = targetPoints[i];
                var attenuation = directSoundResult.Attenuations[i];

                // The accumulated direct sound for the summation part is kept only while summation
                // is active.
                if (soundPressureSummationSettingsDataObject.IsActive)
                {
                    AddToDirectSoundResult(attenuation, targetPoint);
                }

                // The payload must be an IWorkspaceItem, or the cast throws. A later source with
                // the same payload overwrites this entry.
                targetPoint.SpectraBySource[(IWorkspaceItem)activeSoundSource.Source.Payload] = directSoundResult.Attenuations[i];
                // The arrival time of the source's direct sound, where the calculation gave one.
                if (i < directSoundResult.Delays.Count)
                {
                    targetPoint.TimeOfArrival[(IWorkspaceItem)activeSoundSource.Source.Payload] = directSoundResult.Delays[i];
                }
                targetPoint.JustUpdated = true;
                UpdateDirectSoundResult(targetPoint, activeSoundSource.Source, directSoundResult.Levels[i]);
            }
        }

        private void UpdateActiveSoundSources(IList<IDeviceInfo> targetPoints)
        {
            foreach (var targetPoint in targetPoints)
            {
                // Converts the accumulated power in place, so levelSpectraResult holds decibels
                // afterwards and must not be converted twice.
                var levels = ConvertToDecibels(targetPoint);

                if (soundPressureSummationSettingsDataObject.IsActive)
                {
                    // The accumulated direct sound is brought onto the result frequencies before
                    // conversion, so its length matches the power-summed levels.
                    var levelSpectrum = new PathSegment((PathSegment)directSoundResults[targetPoint]);
                    levelSpectrum = ResampleLevelSpectraIfNecessary(levelSpectrum);

                    var summationLevels = new double[levelSpectrum.Frequencies.Count];

                    for (var i = 0; i < levelSpectrum.Frequencies.Count; ++i)
                    {
                        summationLevels[i] = TernaryStateExtensions.GetDbLoss(levelSpectrum[i], distanceForLevelReductionChange, -200);
                    }

                    // The summation levels are used below the transition frequency and the
                    // power-summed levels above it.
                    levels = CombineAtTransitionFrequency(summationLevels, levels);
                }

                targetPoint.Levels = levels;
            }
        }

        private double[] ConvertToDecibels(IDeviceInfo targetPoint)
        {
            var levels = levelSpectraResult[targetPoint];
            for (var i = 0; i < levels.Length; ++i)
            {
                var level = levels[i];
                levels[i] = DecibelConverter.PowerToDb(level);
            }

            return levels;
        }

        /// <summary>
        /// Takes the summation levels below and the direct levels above the transition frequency and blends both
        /// around it.
        /// </summary>
        private double[] CombineAtTransitionFrequency(double[] summationLevels, double[] directLevels)
        {
            // Neighbours on both sides are blended where they exist. The weights act on decibel
            // values. Example: at transitionIndex - 1, 90 dB
            // summation and 82 dB direct give 88 dB.
            var result = new double[summationLevels.Length];

            for (var i = 0; i < transitionIndex - 1; ++i)
            {
                result[i] = summationLevels[i];
            }

            var indexBelow = transitionIndex - 1;
            var indexAbove = transitionIndex + 1;
            if (indexBelow >= 0 && indexBelow < result.Length)
            {
                result[indexBelow] = summationLevels[indexBelow] * 0.75 + directLevels[indexBelow] * 0.25;
            }

            if (transitionIndex < result.Length)
            {
                result[transitionIndex] = summationLevels[transitionIndex] * 0.5 + directLevels[transitionIndex] * 0.5;
            }

            if (indexAbove < result.Length)
            {
                result[indexAbove] = summationLevels[indexAbove] * 0.25 + directLevels[indexAbove] * 0.75;
            }

            for (var i = transitionIndex + 2; i < result.Length; ++i)
            {
                result[i] = directLevels[i];
            }

            return result;
        }

        /// <summary>
        /// Gets the distinct areas of all target points in ascending order.
        /// </summary>
        /// <returns>The sorted areas.</returns>
        private List<Alignment4> GetAreas()
        {
            // The first Distinct limits FindLowestSetBit to one call per distinct alignment. The
            // second merges alignments that share their lowest bit.
            var areas = new List<Alignment4>(mappingPointsDataObject.Items
                .Select(targetPoint => targetPoint.Alignment)
                .Distinct()
                .ToList()
                .Select(alignment => TernaryStateExtensions.FindLowestSetBit(alignment))
                .Distinct());

            // Ascending by enum value, so areas are calculated from the lowest bit upwards.
            areas.Sort((first, second) => (int)first - (int)second);

            return areas;
        }

        /// <summary>
        /// Determines the frequency index at which the summation results are blended with the direct results.
        /// </summary>
        private void DetermineIndicesForFrequencies()
        {
            // Without summation the index stays 0 and is never read.
            transitionIndex = 0;

            if (soundPressureSummationSettingsDataObject.IsActive)
            {
                DetermineTransitionIndex();
            }
        }

        private void DetermineTransitionIndex()
        {
            var frequencies = resultFrequenciesDataObject.Value;
            var smallestDistance = double.MaxValue;

            for (var i = 0; i < frequencies.Count; ++i)
            {
                // The strict comparison keeps the lower index on ties. Example: frequencies 100,
                // 125 and 160 with a threshold of 140 give distances 40, 15 and 20, so the index
                // is 1. An empty list leaves it at 0.
                if (Math.Abs(frequencies[i] - soundPressureSummationSettingsDataObject.Threshold) < smallestDistance)
                {
                    smallestDistance = Math.Abs(frequencies[i] - soundPressureSummationSettingsDataObject.Threshold);
                    transitionIndex = i;
                }
            }
        }

        private void AddToDirectSoundResult(SoundPath attenuation, IDeviceInfo targetPoint)
        {
            var copy = new SoundPath(attenuation);
            directSoundResults[targetPoint].Add(copy);
        }

        private void UpdateDirectSoundResult(
            IDeviceInfo targetPoint,
            IKeyedCollection source,
            PathSegment levelSpectrum)
        {
            // Accumulates linear power per frequency across all sources, while the per-source
            // levels are kept in decibels. The spectrum must not have more frequencies than this
            // array has entries.
            var wattsForFrequencies = levelSpectraResult[targetPoint];
            var levels = new List<double>();

            for (var i = 0; i < levelSpectrum.Frequencies.Count; i++)
            {
                double wertInWatt = TernaryStateExtensions.ToLinearGain(levelSpectrum[i], distanceForLevelReductionChange, -200);
                levels.Add(DecibelConverter.PowerToDb(wertInWatt));
                wattsForFrequencies[i] += wertInWatt;
            }

            targetPoint.LevelsBySource.SetLevels(source, levels);
        }

        private PathSegment ResampleLevelSpectraIfNecessary(PathSegment levelSpectrum)
        {
            // Resampled only when the frequency grids differ; otherwise the same instance is
            // returned.
            if (!levelSpectrum.Frequencies.Matches(resultFrequenciesDataObject.Value))
            {
                levelSpectrum = resampleHelper.Multiply(levelSpectrum, resultFrequenciesDataObject.Value);
            }

            return levelSpectrum;
        }

        /// <summary>
        /// Determines whether the spectra of the provided active sound sources use different frequencies.
        /// </summary>
        /// <param name="activeSoundSources">Active sound sources which will be checked.</param>
        /// <returns>
        /// <c>true</c> when at least one spectrum does not use the frequencies of the first spectrum, otherwise
        /// <c>false</c>.
        /// </returns>
        private bool HasMissingSpectrumInActiveSoundSources(Dictionary<ISourceItem, SpectraAndDelays> activeSoundSources)
        {
            // Needs at least one source, each with at least one spectrum; First() throws
            // otherwise.
            var frequencyOfFirstSpectra = activeSoundSources.Values.First().SpectraDataObject.Spectra.First().Frequencies;

            return activeSoundSources.Values
                .SelectMany(spectraAndDelays => spectraAndDelays.SpectraDataObject.Spectra)
                .Select(spectrum => spectrum.Frequencies)
                .Any(frequencies => !frequencies.Matches(frequencyOfFirstSpectra));
        }

        /// <summary>
        /// Notifies the user interface that a calculation has started.
        /// </summary>
        private void EnsureUiNotifiedCalculationStarted()
        {
            guiFramework.Invoke(() => calculationProgress.Begin());
        }

        /// <summary>
        /// Notifies the user interface that a calculation has ended.
        /// </summary>
        private void EnsureUiNotifiedCalculationFinished()
        {
            guiFramework.Invoke(() => calculationProgress.Cancel());
        }

        /// <summary>
        /// Notifies the user interface that a calculation step has started.
        /// </summary>
        private void EnsureUiNotifiedFrequencyStepStarted()
        {
            guiFramework.Invoke(() => calculationProgress.End());
        }
    }
}
