/*
 * Runs one direct sound calculation per area of every audience zone and merges the results into a
 * single set of mapping levels and bitmaps. For each area, AddAreas builds a surface, mapping
 * points, an agent joining them, a level spectra worker with its watcher, a progress tracker and a
 * calculation chain, and stores each in a dictionary keyed by the area; RemoveAreas tears the same
 * entries down. Whenever any area's worker raises Started, markers from all areas are gathered
 * into levels with a common peakLevel and queued on mappingLevelsWorker, whose Changed event then
 * attaches new bitmaps. Mapping settings changes requeue the stored levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LineArrayPlugin
{
	/// <summary>
	/// Coordinates the mapping calculation for the audience zones.
	/// </summary>
	internal class ZoneMappingAggregator : System.IDisposable
	{
		private readonly IChannelMerger agentFactory;
		private readonly IAttachable aggregatedProgress;
		private readonly IParameterSet mappingSettings;
		private readonly IWorkerFactory directSoundCalculator;
		/// <summary>
		/// Holds the lambda subscribed to each zone's ItemsAdded, because the lambda captures the
		/// zone and can only be unsubscribed through the same delegate instance; adding a zone
		/// twice throws ArgumentException here.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<IItemContainer, System.Action<System.Collections.Generic.IEnumerable<IEditableItem>>> addedHandlers = new System.Collections.Generic.Dictionary<IItemContainer, System.Action<System.Collections.Generic.IEnumerable<IEditableItem>>>();
		private readonly IItemCollection2<IItemContainer> audienceZones;
		private readonly ISelectableItem colorSpectrumHelper;
		private readonly IWorkerLauncher directSoundCalculationChainFactory;
		private readonly IWorkerProvider levelSpectraDataObjectFactory;
		private readonly ICalculatorHost mappingBitmapsWorker;
		/// <summary>
		/// This and the other area-keyed dictionaries are filled together in AddAreas and emptied
		/// together in RemoveAreas; an area added twice makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<IEditableItem, IDataObjectLink> agents = new System.Collections.Generic.Dictionary<IEditableItem, IDataObjectLink>();
		private readonly System.Collections.Generic.Dictionary<IEditableItem, IWorkerHandle> calculationChains = new System.Collections.Generic.Dictionary<IEditableItem, IWorkerHandle>();
		private readonly IChangeSource mappingLevelsWorker;
		private readonly IChannelSource mappingPointsFactory;
		private readonly System.Collections.Generic.Dictionary<IEditableItem, IItemWorker> levelSpectraDataObjects = new System.Collections.Generic.Dictionary<IEditableItem, IItemWorker>();
		private readonly System.Collections.Generic.Dictionary<IEditableItem, IChannelData> mappingPointsDataObjects = new System.Collections.Generic.Dictionary<IEditableItem, IChannelData>();
		private readonly System.Collections.Generic.Dictionary<IEditableItem, IChannelReader> surfaces = new System.Collections.Generic.Dictionary<IEditableItem, IChannelReader>();
		private readonly System.Collections.Generic.Dictionary<IEditableItem, LevelSpectraWatcher> areaWatchers = new System.Collections.Generic.Dictionary<IEditableItem, LevelSpectraWatcher>();
		private readonly IMeasurement mappingResolutionSettings;
		private readonly IEnabledSource simulationSettingsDataObject;
		private readonly System.Collections.Generic.Dictionary<IEditableItem, ITouchTarget> calculationProgresses = new Dictionary<IEditableItem, ITouchTarget>();
		/// <summary>
		/// Held around the insert into mappingPointsDataObjects in AddAreas and around the spectra,
		/// chain and watcher teardown in RemoveAreas.
		/// </summary>
		private readonly object syncRoot = new object();
		private readonly IEntryFactory2 surfaceFactory;
		/// <summary>
		/// Rebuilt on every OnLevelSpectraComputed and read by both UpdateMappingLevels and
		/// UpdateMappingBitmaps.
		/// </summary>
		private List<BeamMarker> levels = new List<BeamMarker>();
		/// <summary>
		/// Alignment4.ttew while levels is empty; otherwise the largest cumulative mask over all
		/// markers.
		/// </summary>
		private Alignment4 peakLevel;
		/// <summary>
		/// Lets Dispose run its teardown only once.
		/// </summary>
		private bool isDisposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="ZoneMappingAggregator" /> class.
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
		/// <param name="aggregatedProgress">The calculation progress.</param>
		/// <param name="mappingSettings">The mapping settings.</param>
		/// <param name="directSoundCalculatorFactory">The direct sound calculator factory.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="surfaceFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="audienceZones"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingLevelsWorker"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingBitmapsWorker"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="colorSpectrumHelper"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingResolutionSettings"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingPointsFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="agentFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="levelSpectraDataObjectFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="directSoundCalculationChainFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="simulationSettingsDataObject"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="aggregatedProgress"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="mappingSettings"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="directSoundCalculatorFactory"/> is <see langword="null"/>.</para>
		/// </exception>
		public ZoneMappingAggregator(IEntryFactory2 surfaceFactory, IItemCollection2<IItemContainer> audienceZones, IChangeSource mappingLevelsWorker, ICalculatorHost mappingBitmapsWorker, ISelectableItem colorSpectrumHelper, IMeasurement mappingResolutionSettings, IChannelSource mappingPointsFactory, IChannelMerger agentFactory, IWorkerProvider levelSpectraDataObjectFactory, IWorkerLauncher directSoundCalculationChainFactory, IEnabledSource simulationSettingsDataObject, IAttachable aggregatedProgress, IParameterSet mappingSettings, IWorkerFactoryProvider directSoundCalculatorFactory)
		{
			Guard.NotNull(surfaceFactory, "surfaceFactory");
			Guard.NotNull(audienceZones, "audienceZones");
			Guard.NotNull(mappingLevelsWorker, "mappingLevelsWorker");
			Guard.NotNull(mappingBitmapsWorker, "mappingBitmapsWorker");
			Guard.NotNull(colorSpectrumHelper, "colorSpectrumHelper");
			Guard.NotNull(mappingResolutionSettings, "mappingResolutionSettings");
			Guard.NotNull(mappingPointsFactory, "mappingPointsFactory");
			Guard.NotNull(agentFactory, "agentFactory");
			Guard.NotNull(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
			Guard.NotNull(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
			Guard.NotNull(simulationSettingsDataObject, "simulationSettingsDataObject");
			Guard.NotNull(aggregatedProgress, "aggregatedProgress");
			Guard.NotNull(mappingSettings, "mappingSettings");
			Guard.NotNull(directSoundCalculatorFactory, "directSoundCalculatorFactory");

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
			this.aggregatedProgress = aggregatedProgress;
			this.mappingSettings = mappingSettings;
			// One calculator is created here and passed to every area's calculation chain.
			directSoundCalculator = directSoundCalculatorFactory.CreateFactory();

			// Zones already in the collection get their areas now, before Added is hooked, so
			// later zones arrive only through OnZonesAdded via the event.
			OnZonesAdded(this.audienceZones.Items);

			colorSpectrumHelper.Changed += OnColorSpectrumChanged;
			this.mappingLevelsWorker.Changed += OnMappingLevelsComputed;
			this.audienceZones.Added += OnZonesAdded;
			this.audienceZones.Removed += OnZonesRemoved;
			// These handlers only requeue the current levels; the spectra themselves are not
			// recalculated.
			this.mappingSettings.MuteChanged += UpdateMappingLevels;
			this.mappingSettings.GainChanged += UpdateMappingLevels;
			this.mappingSettings.SlopeChanged += UpdateMappingLevels;
			this.mappingSettings.BypassChanged += UpdateMappingLevels;
			this.mappingSettings.IndexChanged += UpdateMappingLevels;
		}

		/// <summary>
		/// Runs at the start of each regather; new bitmaps are attached only after
		/// mappingLevelsWorker raises Changed.
		/// </summary>
		private void ClearMappingBitmaps()
		{
			mappingBitmapsWorker.Detach();
		}

		private void OnMappingLevelsComputed(object sender, ILayoutInfo args)
		{
			// The args are ignored: bitmaps are built from the stored levels and peakLevel.
			UpdateMappingBitmaps();
		}

		/// <summary>
		/// Updates the mapping bitmaps when the color spectrum change requires it.
		/// </summary>
		private void OnColorSpectrumChanged(object sender, SettingsChangedArgs args)
		{
			// Only redraws when args.plbq is true; other colour spectrum changes leave the bitmaps
			// as they are.
			if (args.plbq)
			{
				UpdateMappingBitmaps();
			}
		}

		private void UpdateMappingBitmaps()
		{
			// The two AppSettings values are read at call time, so each redraw uses the current
			// relative mapping settings.
			mappingBitmapsWorker.Attach(new ynsb(levels, mappingResolutionSettings.Value, peakLevel, colorSpectrumHelper.Origin(), true, MainWindow.AppSettings.MappingSettingsRelative, MainWindow.AppSettings.MappingSettingsRelativeRangeDb));
		}

		/// <summary>
		/// Subscribed to every area's Started event, so one area reporting causes all areas to be
		/// regathered. For example, areas with 3 and 5 markers give a levels list of 8 markers and
		/// a peakLevel that is the largest of their 8 cumulative masks.
		/// </summary>
		private void OnLevelSpectraComputed()
		{
			ClearMappingBitmaps();
			levels = new System.Collections.Generic.List<BeamMarker>();

			foreach (KeyValuePair<IEditableItem, IItemWorker> pair in levelSpectraDataObjects)
			{
				// Each marker's Owner is set to its area's Payload, so markers in the merged list
				// still point back to the area they came from.
				foreach (BeamMarker marker in pair.Value.Items)
				{
					// The owner becomes the owning area's Payload.
					marker.Owner = pair.Key.Payload;
				}
			}

			// Flattens the markers of all areas in dictionary enumeration order.
			levels = new System.Collections.Generic.List<BeamMarker>(levelSpectraDataObjects.Values.SelectMany(spectra => spectra.Items)).ToList();

			// The guard keeps Max from running on an empty sequence and gives peakLevel the ttew
			// value instead.
			if (levels.Any())
			{
				peakLevel = levels.Select(marker => TernaryStateExtensions.ToCumulativeMask(marker.Alignment)).Max();
			}
			else
			{
				peakLevel = Alignment4.ttew;
			}

			UpdateMappingLevels();
		}

		private void UpdateMappingLevels()
		{
			// With no markers nothing is queued, so the bitmaps detached at the start of the
			// regather are not replaced.
			if (levels.Count > 0)
			{
				mappingLevelsWorker.Add(new MappingLevelsData(levels, peakLevel, MainWindow.AppSettings.DistributionInternalInterval, null));
			}
		}

		/// <summary>
		/// Unsubscribes from the removed zones and removes their areas.
		/// </summary>
		/// <param name="removedItems">The removed items.</param>
		private void OnZonesRemoved(System.Collections.Generic.IEnumerable<IItemContainer> removedItems)
		{
			foreach (IItemContainer zone in removedItems)
			{
				// The zone's areas are torn down before its handlers are removed; UnsubscribeZone
				// indexes addedHandlers and throws KeyNotFoundException for a zone that was never
				// subscribed.
				RemoveAreas(zone.Children);
				UnsubscribeZone(zone);
			}
		}

		/// <summary>
		/// Subscribes to the added zones and adds their areas.
		/// </summary>
		/// <param name="addedItems">The added items.</param>
		private void OnZonesAdded(System.Collections.Generic.IEnumerable<IItemContainer> addedItems)
		{
			foreach (IItemContainer zone in addedItems)
			{
				// SubscribeZone runs first, so a zone that is already subscribed throws before any
				// of its areas are created.
				SubscribeZone(zone);
				AddAreas(zone.Children, zone);
			}
		}

		private void SubscribeZone(IItemContainer zone)
		{
			// The lambda captures the zone so areas added later are created with it as their side
			// view.
			System.Action<System.Collections.Generic.IEnumerable<IEditableItem>> handler = addedItems =>
			{
				AddAreas(addedItems, zone);
			};
			addedHandlers.Add(zone, handler);
			zone.ItemsAdded += handler;
			// RemoveAreas is hooked as a method group; the equal delegate created in
			// UnsubscribeZone removes it.
			zone.ItemsRemoved += RemoveAreas;
		}

		private void UnsubscribeZone(IItemContainer zone)
		{
			zone.ItemsRemoved -= RemoveAreas;
			zone.ItemsAdded -= addedHandlers[zone];
			addedHandlers.Remove(zone);
		}

		/// <summary>
		/// Creates the mapping points.
		/// </summary>
		/// <param name="addedItems">The added items.</param>
		/// <param name="sideView">The side view.</param>
		private void AddAreas(System.Collections.Generic.IEnumerable<IEditableItem> addedItems, IItemContainer sideView)
		{
			foreach (IEditableItem area in addedItems)
			{
				// The surface is built from the area and the zone it belongs to.
				IChannelReader surface = surfaceFactory.Create(area, sideView);

				surfaces.Add(area, surface);
				IChannelData mappingPoints = mappingPointsFactory.GetChannels();

				lock (syncRoot)
				{
					mappingPointsDataObjects.Add(area, mappingPoints);
				}

				// The agent joins the surface with the area's mapping points; RemoveAreas calls
				// rvih on it before anything else for that area.
				agents.Add(area, agentFactory.MergeChannels(surface, mappingPoints));
				IItemWorker levelSpectra = levelSpectraDataObjectFactory.CreateWorker();
				levelSpectraDataObjects.Add(area, levelSpectra);

				LevelSpectraWatcher watcher = new LevelSpectraWatcher(area, levelSpectra);
				areaWatchers.Add(area, watcher);

				// Every area's worker shares this handler, which regathers all areas.
				levelSpectra.Started += OnLevelSpectraComputed;

				ITouchTarget progress = new ProgressTracker();

				// The chain reads mappingPoints and writes its results to levelSpectra, runs at
				// BelowNormal priority and reports to this area's own progress tracker.
				IWorkerHandle calculationChain = directSoundCalculationChainFactory.Start(simulationSettingsDataObject, mappingPoints, levelSpectra, progress, directSoundCalculator, true, ThreadPriority.BelowNormal);
				calculationChains.Add(area, calculationChain);
				// The same tracker instance is kept so RemoveAreas can detach exactly what was
				// attached.
				aggregatedProgress.Attach(progress);
				calculationProgresses.Add(area, progress);
			}
		}

		private void RemoveAreas(System.Collections.Generic.IEnumerable<IEditableItem> removedItems)
		{
			foreach (IEditableItem area in removedItems)
			{
				// Every lookup in this loop uses the indexer, so an area that was never added
				// throws KeyNotFoundException.
				agents[area].rvih();

				lock (syncRoot)
				{
					// The Started handler is removed before the chain is disposed, so this class
					// stops reacting to that area's worker while it shuts down.
					levelSpectraDataObjects[area].Started -= OnLevelSpectraComputed;
					calculationChains[area].Dispose();
					calculationChains.Remove(area);
					mappingPointsDataObjects.Remove(area);
					levelSpectraDataObjects.Remove(area);
					// Disposing the watcher unhooks its own Started handler from the same worker.
					areaWatchers[area].Dispose();
					areaWatchers.Remove(area);
				}

				((IDisposable)surfaces[area]).Dispose();
				surfaces.Remove(area);
				agents.Remove(area);
				aggregatedProgress.Detach(calculationProgresses[area]);
				calculationProgresses.Remove(area);
			}
		}

		/// <summary>
		/// Stops all calculations and releases used resources.
		/// </summary>
		public void Dispose()
		{
			if (isDisposed)
			{
				return;
			}

			// All events are unhooked first, so no zone or area can be added while the remaining
			// ones are torn down.
			colorSpectrumHelper.Changed -= OnColorSpectrumChanged;
			mappingLevelsWorker.Changed -= OnMappingLevelsComputed;
			audienceZones.Added -= OnZonesAdded;
			audienceZones.Removed -= OnZonesRemoved;
			mappingSettings.MuteChanged -= UpdateMappingLevels;
			mappingSettings.GainChanged -= UpdateMappingLevels;
			mappingSettings.SlopeChanged -= UpdateMappingLevels;
			mappingSettings.BypassChanged -= UpdateMappingLevels;
			mappingSettings.IndexChanged -= UpdateMappingLevels;

			// Tears down every area of every current zone through the same path as a zone removal;
			// the flag is set afterwards.
			OnZonesRemoved(audienceZones.Items);
			isDisposed = true;
		}
	}
}
