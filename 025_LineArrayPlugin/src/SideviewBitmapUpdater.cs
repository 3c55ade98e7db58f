using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
	/// <summary>
	/// Keeps the side view mapping bitmaps in step with the computed mapping levels.
	/// </summary>
	internal class SideviewBitmapUpdater : System.IDisposable
	{
		private readonly IItemWorker levelSpectraDataObject;
		private readonly IRegistry createSideviewMappingBitmapsWorker;
		private readonly IChangeSource computeMappingLevelsWorker;
		private readonly ISelectableItem colorSpectrum;
		/// <summary>
		/// Register and Unregister both run under this lock, so isRegistered always matches what
		/// was last sent to the bitmaps worker.
		/// </summary>
		private readonly object syncRoot = new object();
		private readonly IWorkerHandle calculationChain;
		private readonly IChannelData mappingPointsDataObject;
		private readonly IMeasurement mappingResolutionSettings;
		private readonly IParameterSet mappingSettings;
		private bool isRegistered;
		/// <summary>
		/// levels and peakLevel hold the last computed mapping levels and are read by
		/// RegisterBitmaps.
		/// </summary>
		private System.Collections.Generic.IList<BeamMarker> levels;
		private Alignment4 peakLevel;

		/// <summary>
		/// Initializes a new instance of the <see cref="SideviewBitmapUpdater" /> class.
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
		/// <param name="calculationProgress">The calculation progress.</param>
		/// <param name="directSoundCalculator">The direct sound calculator.</param>
		/// <exception cref="ArgumentNullException">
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
		/// <para><paramref name="calculationProgress"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="directSoundCalculator"/> is <see langword="null"/>.</para>
		/// </exception>
		public SideviewBitmapUpdater(IRegistry createSideviewMappingBitmapsWorker, IChangeSource computeMappingLevelsWorker, ISelectableItem colorSpectrum, IMeasurement mappingResolutionSettings, IParameterSet mappingSettings, IChannelData mappingPointsDataObject, IWorkerProvider levelSpectraDataObjectFactory, IEnabledSource simulationSettingsDataObject, IWorkerLauncher directSoundCalculationChainFactory, ITouchTarget calculationProgress, IWorkerFactory directSoundCalculator)
		{
			Guard.NotNull(createSideviewMappingBitmapsWorker, "createSideviewMappingBitmapsWorker");
			Guard.NotNull(computeMappingLevelsWorker, "computeMappingLevelsWorker");
			Guard.NotNull(colorSpectrum, "colorSpectrum");
			Guard.NotNull(mappingResolutionSettings, "mappingResolutionSettings");
			Guard.NotNull(mappingSettings, "mappingSettings");
			Guard.NotNull(mappingPointsDataObject, "mappingPointsDataObject");
			Guard.NotNull(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
			Guard.NotNull(simulationSettingsDataObject, "simulationSettingsDataObject");
			Guard.NotNull(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
			Guard.NotNull(calculationProgress, "calculationProgress");
			Guard.NotNull(directSoundCalculator, "directSoundCalculator");

			this.createSideviewMappingBitmapsWorker = createSideviewMappingBitmapsWorker;
			this.computeMappingLevelsWorker = computeMappingLevelsWorker;
			this.colorSpectrum = colorSpectrum;
			this.mappingResolutionSettings = mappingResolutionSettings;
			this.mappingSettings = mappingSettings;
			this.mappingPointsDataObject = mappingPointsDataObject;
			// Each updater owns its own level spectra worker and chain, while the mapping points
			// object is shared.
			levelSpectraDataObject = levelSpectraDataObjectFactory.CreateWorker();

			calculationChain = directSoundCalculationChainFactory.Start(simulationSettingsDataObject, mappingPointsDataObject, levelSpectraDataObject, calculationProgress, directSoundCalculator, true, System.Threading.ThreadPriority.Normal);

			colorSpectrum.Changed += OnColorSpectrumChanged;
			this.computeMappingLevelsWorker.Changed += OnMappingLevelsComputed;
			// A new spectra result and every mapping setting change below lead to the same
			// recomputation path.
			levelSpectraDataObject.Started += OnLevelSpectraChanged;

			this.mappingSettings.MuteChanged += OnLevelSpectraChanged;
			this.mappingSettings.GainChanged += OnLevelSpectraChanged;
			this.mappingSettings.SlopeChanged += OnLevelSpectraChanged;
			this.mappingSettings.BypassChanged += OnLevelSpectraChanged;
			this.mappingSettings.IndexChanged += OnLevelSpectraChanged;
		}

		public void Dispose()
		{
			// The chain is stopped first, so no new spectra arrive while the setting handlers are
			// being detached.
			calculationChain.Dispose();
			mappingSettings.MuteChanged -= OnLevelSpectraChanged;
			mappingSettings.GainChanged -= OnLevelSpectraChanged;
			mappingSettings.SlopeChanged -= OnLevelSpectraChanged;
			mappingSettings.BypassChanged -= OnLevelSpectraChanged;
			mappingSettings.IndexChanged -= OnLevelSpectraChanged;
			levelSpectraDataObject.Started -= OnLevelSpectraChanged;
			computeMappingLevelsWorker.Changed -= OnMappingLevelsComputed;
			colorSpectrum.Changed -= OnColorSpectrumChanged;
		}

		/// <summary>
		/// Removes the registered sideview mapping bitmaps, if any.
		/// </summary>
		private void UnregisterBitmaps()
		{
			lock (syncRoot)
			{
				// Unregistering only when registered makes repeated empty results no-ops.
				if (!isRegistered)
				{
					return;
				}

				createSideviewMappingBitmapsWorker.Unregister();
				isRegistered = false;
			}
		}

		/// <summary>
		/// Handles the computed mapping levels.
		/// </summary>
		private void OnMappingLevelsComputed(object sender, ILayoutInfo args)
		{
			StoreLevels(args);
			UpdateColorSpectrum(args);
		}

		/// <summary>
		/// Scales the color spectrum to the computed level range.
		/// </summary>
		/// <param name="args">The args.</param>
		private void UpdateColorSpectrum(ILayoutInfo args)
		{
			// Auto-scaling is gated by the flag that matches the weighting: weighting 2 uses
			// MappingColorSpectrumAutoSNRatio, and every other weighting uses
			// MappingColorSpectrumAutoDirectSPL.
			if (!((MainWindow.AppSettings.MappingSettingsWeighting == 2 && MainWindow.AppSettings.MappingColorSpectrumAutoSNRatio)
				|| (MainWindow.AppSettings.MappingSettingsWeighting != 2 && MainWindow.AppSettings.MappingColorSpectrumAutoDirectSPL)))
			{
				return;
			}

			float minimum = args.Start.txtv;
			float maximum = args.Start.txtw;

			// A range narrower than 0.2 is widened by 0.1 on each side. For example, 80.0..80.1
			// becomes 79.9..80.2, and 80.0..80.0 becomes 79.9..80.1.
			if (minimum + 0.2f > maximum)
			{
				maximum += 0.1f;
				minimum -= 0.1f;
			}

			// This runs after the widening; negative infinity minus 0.1 stays negative infinity,
			// and then both limits are passed to Scale as NaN.
			if (float.IsNegativeInfinity(minimum))
			{
				minimum = float.NaN;
				maximum = float.NaN;
			}

			colorSpectrum.Scale(minimum, maximum);
			colorSpectrum.Apply(this, false, true);
		}

		/// <summary>
		/// Handles a change of the color spectrum.
		/// </summary>
		private void OnColorSpectrumChanged(object sender, SettingsChangedArgs args)
		{
			// Without spectra nothing was registered, so a colour change alone does not register
			// bitmaps.
			if (levelSpectraDataObject.Items.Any())
			{
				RegisterBitmaps();
			}
		}

		private void StoreLevels(ILayoutInfo args)
		{
			levels = args.Layout.Markers;
			peakLevel = args.Layout.Mask;
			// Bitmaps are re-registered as soon as the new levels are stored, because
			// RegisterBitmaps reads these fields.
			RegisterBitmaps();
		}

		private void RegisterBitmaps()
		{
			lock (syncRoot)
			{
				// Built from the current levels, resolution, peak and the extents of the mapping
				// points position.
				createSideviewMappingBitmapsWorker.Register(new ynsc(levels, mappingResolutionSettings.Value, peakLevel, mappingPointsDataObject.Position.siwj.X, mappingPointsDataObject.Position.siwk.X, mappingPointsDataObject.Position.siwj.Y, mappingPointsDataObject.Position.siwk.Y));
				isRegistered = true;
			}
		}

		private void OnLevelSpectraChanged()
		{
			// An empty result removes the bitmaps and returns before Max, which would throw on an
			// empty sequence.
			if (!levelSpectraDataObject.Items.Any())
			{
				UnregisterBitmaps();
				return;
			}

			// The peak is the largest cumulative mask over all markers.
			Alignment4 maximum = levelSpectraDataObject.Items.Select(marker => TernaryStateExtensions.ToCumulativeMask(marker.Alignment)).Max();
			// The computed levels come back later through computeMappingLevelsWorker.Changed into
			// OnMappingLevelsComputed.
			computeMappingLevelsWorker.Add(new MappingLevelsData(levelSpectraDataObject.Items, maximum, MainWindow.AppSettings.DistributionInternalInterval, null));
		}
	}
}
