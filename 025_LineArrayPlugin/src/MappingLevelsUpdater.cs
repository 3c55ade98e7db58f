/*
 * Starts a direct sound calculation chain whose target points come from the level line points and
 * whose output is a newly created worker, then turns that worker's results into mapping levels
 * data. When the worker's Started event fires with items, or the active sound sources change, the
 * current items are combined into one MappingLevelsData and added to the mapping levels worker. An
 * empty result clears that worker instead. Dispose disposes only the chain; both event
 * subscriptions stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LineArrayPlugin
{
    /// <summary>
    /// Keeps the mapping levels up to date with the level spectra of the level line points.
    /// </summary>
    internal class MappingLevelsUpdater : IDisposable
    {
        private readonly IWorkerHandle calculationChain;
        private readonly IItemWorker levelSpectraDataObject;
        private readonly IChangeSource mappingLevelsWorker;
        /// <summary>
        /// Serializes adding and clearing, so an update and a clear from the two event handlers
        /// never run at the same time.
        /// </summary>
        private readonly object accessMappingLevels = new object();

        public MappingLevelsUpdater(
            IGroupSet levelLinePoints,
            IChangeSource mappingLevelsWorker,
            IBuildFactory levelLineMappingPointsDataObjectFactory,
            IWorkerLauncher directSoundCalculationChainFactory,
            IWorkerProvider levelSpectraDataObjectFactory,
            IControllerFactory simulationSettingsAlwaysOnDataObjectFactory,
            ISectionSource activeSoundSources,
            IWorkerFactoryProvider directSoundCalculatorFactory)
        {
            Guard.EnsureIsNotNull(levelLinePoints, nameof(levelLinePoints));
            Guard.EnsureIsNotNull(mappingLevelsWorker, nameof(mappingLevelsWorker));
            Guard.EnsureIsNotNull(levelLineMappingPointsDataObjectFactory, nameof(levelLineMappingPointsDataObjectFactory));
            Guard.EnsureIsNotNull(directSoundCalculationChainFactory, nameof(directSoundCalculationChainFactory));
            Guard.EnsureIsNotNull(levelSpectraDataObjectFactory, nameof(levelSpectraDataObjectFactory));
            Guard.EnsureIsNotNull(simulationSettingsAlwaysOnDataObjectFactory, nameof(simulationSettingsAlwaysOnDataObjectFactory));
            Guard.EnsureIsNotNull(activeSoundSources, nameof(activeSoundSources));
            Guard.EnsureIsNotNull(directSoundCalculatorFactory, nameof(directSoundCalculatorFactory));

            this.mappingLevelsWorker = mappingLevelsWorker;
            levelSpectraDataObject = levelSpectraDataObjectFactory.CreateWorker();
            // The worker created above is both handed to the chain as its output and subscribed to
            // below, which is how the chain's results reach OnLevelSpectraUpdated.
            calculationChain = directSoundCalculationChainFactory.Start(
                simulationSettingsAlwaysOnDataObjectFactory.Create(),
                levelLineMappingPointsDataObjectFactory.Build(levelLinePoints),
                levelSpectraDataObject,
                new CalculationObserver(),
                directSoundCalculatorFactory.CreateFactory(),
                false,
                ThreadPriority.Normal);

            activeSoundSources.SectionsChanged += OnActiveSoundSourcesChanged;
            levelSpectraDataObject.Started += OnLevelSpectraUpdated;
        }

        public void Dispose()
        {
            calculationChain.Dispose();
        }

        private void OnActiveSoundSourcesChanged(IEnumerable<ISectionItem> sections)
        {
            UpdateMappingLevels();
        }

        private void OnLevelSpectraUpdated()
        {
            // An empty item list clears the mapping levels worker rather than adding data that has
            // no points.
            if (!levelSpectraDataObject.Items.Any())
            {
                ClearMappingLevels();
                return;
            }

            UpdateMappingLevels();
        }

        private void UpdateMappingLevels()
        {
            lock (accessMappingLevels)
            {
                // Combines the alignment flags of all items with bitwise OR, starting from None.
                // For example, flags 0b0010 and 0b0100 give 0b0110, which FindHighestSetBit then
                // reduces before the result is stored as the area.
                var area = levelSpectraDataObject.Items
                    .Select(targetPoint => targetPoint.Alignment)
                    .Aggregate(Alignment4.None, (first, second) => first | second);
                area = TernaryStateExtensions.FindHighestSetBit(area);
                mappingLevelsWorker.Add(new MappingLevelsData(levelSpectraDataObject.Items, area, 1f, null));
            }
        }

        private void ClearMappingLevels()
        {
            lock (accessMappingLevels)
            {
                mappingLevelsWorker.Clear();
            }
        }
    }
}
