using System;
using System.Collections.Generic;
using System.Threading;

namespace LineArrayPlugin
{
	/// <summary>
	/// Calculates the direct sound levels of single point receivers.
	/// </summary>
	internal class ReceiverMappingSession : IEntryTracker, System.IDisposable
	{
		private readonly IWorkerHandle calculationChain;
		private readonly IItemWorker levelSpectraDataObject;
		private readonly IChannelData mappingPointsDataObject;
		private readonly IItemCollection2<IPlacedItem> receiverCollection;

		/// <summary>
		/// Replaced as a whole in UpdateEntries rather than cleared, so a caller still enumerating
		/// the old list is not invalidated.
		/// </summary>
		private List<Tuple<IPlacedItem, BeamMarker>> entries = new List<Tuple<IPlacedItem, BeamMarker>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ReceiverMappingSession" /> class.
		/// </summary>
		/// <param name="receiverCollection">The receiver collection.</param>
		/// <param name="simulationSettingsDataObject">The simulation settings data object.</param>
		/// <param name="multipleMappingPointsDataObjectFactory">The multiple mapping points data object factory.</param>
		/// <param name="directSoundCalculationChainFactory">The direct sound calculation chain factory.</param>
		/// <param name="levelSpectraDataObjectFactory">The level spectra data object factory.</param>
		/// <param name="directSoundCalculatorFactory">The direct sound calculator factory.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="receiverCollection"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="simulationSettingsDataObject"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="multipleMappingPointsDataObjectFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="directSoundCalculationChainFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="levelSpectraDataObjectFactory"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="directSoundCalculatorFactory"/> is <see langword="null"/>.</para>
		/// </exception>
		public ReceiverMappingSession(IItemCollection2<IPlacedItem> receiverCollection, IEnabledSource simulationSettingsDataObject, IProducer2 multipleMappingPointsDataObjectFactory, IWorkerLauncher directSoundCalculationChainFactory, IWorkerProvider levelSpectraDataObjectFactory, IWorkerFactoryProvider directSoundCalculatorFactory)
		{
			if (receiverCollection == null)
			{
				throw new ArgumentNullException("receiverCollection");
			}

			if (simulationSettingsDataObject == null)
			{
				throw new ArgumentNullException("simulationSettingsDataObject");
			}

			if (multipleMappingPointsDataObjectFactory == null)
			{
				throw new ArgumentNullException("multipleMappingPointsDataObjectFactory");
			}

			if (directSoundCalculationChainFactory == null)
			{
				throw new ArgumentNullException("directSoundCalculationChainFactory");
			}

			if (levelSpectraDataObjectFactory == null)
			{
				throw new ArgumentNullException("levelSpectraDataObjectFactory");
			}

			if (directSoundCalculatorFactory == null)
			{
				throw new ArgumentNullException("directSoundCalculatorFactory");
			}

			this.receiverCollection = receiverCollection;
			this.receiverCollection.Added += OnReceiversAdded;
			this.receiverCollection.Removed += OnReceiversRemoved;

			mappingPointsDataObject = multipleMappingPointsDataObjectFactory.Create();
			levelSpectraDataObject = levelSpectraDataObjectFactory.CreateWorker();

			// The session owns this chain, which reads mappingPointsDataObject and writes into
			// levelSpectraDataObject; Dispose stops it.
			calculationChain = directSoundCalculationChainFactory.Start(simulationSettingsDataObject, mappingPointsDataObject, levelSpectraDataObject, new CalculationObserver(), directSoundCalculatorFactory.CreateFactory(), false, ThreadPriority.Normal);

			// Entries are rebuilt each time the level spectra worker raises Started.
			levelSpectraDataObject.Started += UpdateEntries;

			foreach (IPlacedItem receiver in this.receiverCollection.Items)
			{
				receiver.Owner.yogo += OnReceiverChanged;
			}

			UpdateMappingPoints();
		}

		/// <summary>
		/// Gets the single point data objects with result data.
		/// </summary>
		/// <value>
		/// The single point data objects with result data.
		/// </value>
		public System.Collections.Generic.IEnumerable<System.Tuple<IPlacedItem, BeamMarker>> Entries
		{
			get
			{
				return entries;
			}
		}

		/// <summary>
		/// Occurs when the direct sound levels have been computed.
		/// </summary>
		public event System.Action Changed;

		/// <summary>
		/// Stops all running calculations and releases used resources.
		/// </summary>
		public void Dispose()
		{
			// Only the calculation chain is owned here; the collection and factories are passed
			// in.
			receiverCollection.Added -= OnReceiversAdded;
			receiverCollection.Removed -= OnReceiversRemoved;
			levelSpectraDataObject.Started -= UpdateEntries;

			foreach (IPlacedItem receiver in receiverCollection.Items)
			{
				receiver.Owner.yogo -= OnReceiverChanged;
			}

			calculationChain.Dispose();
		}

		/// <summary>
		/// Collects the computed receiver levels and raises <see cref="Changed"/>.
		/// </summary>
		private void UpdateEntries()
		{
			// A fresh list for each result set; an empty result gives an empty Entries.
			entries = new List<Tuple<IPlacedItem, BeamMarker>>();

			foreach (BeamMarker marker in levelSpectraDataObject.Items)
			{
				// Item1 is null whenever accd does not hold an IPlacedItem, because of the as
				// cast.
				entries.Add(new Tuple<IPlacedItem, BeamMarker>(marker.Owner as IPlacedItem, marker));
			}

			EventHelper.Raise(Changed);
		}

		/// <summary>
		/// Updates the mapping points.
		/// </summary>
		/// <param name="addedItems">The added items.</param>
		private void OnReceiversAdded(System.Collections.Generic.IEnumerable<IPlacedItem> addedItems)
		{
			foreach (IPlacedItem receiver in addedItems)
			{
				// Each receiver's owner is watched so that moving a receiver recomputes the
				// points; OnReceiversRemoved must detach the same handler.
				receiver.Owner.yogo += OnReceiverChanged;
			}

			UpdateMappingPoints();
		}

		/// <summary>
		/// Updates the mapping points.
		/// </summary>
		/// <param name="removedItems">The removed items.</param>
		private void OnReceiversRemoved(System.Collections.Generic.IEnumerable<IPlacedItem> removedItems)
		{
			foreach (IPlacedItem receiver in removedItems)
			{
				receiver.Owner.yogo -= OnReceiverChanged;
			}

			UpdateMappingPoints();
		}

		/// <summary>
		/// Updates the mapping points.
		/// </summary>
		private void OnReceiverChanged()
		{
			UpdateMappingPoints();
		}

		/// <summary>
		/// Updates the mapping points.
		/// </summary>
		private void UpdateMappingPoints()
		{
			// The full point list is rebuilt from every receiver, not only the changed one; an
			// empty collection yields an empty list.
			System.Collections.Generic.List<BeamMarker> markers = new List<BeamMarker>();

			foreach (IPlacedItem receiver in receiverCollection.Items)
			{
				// The three coordinates of this result map in order onto ArrayPosition below.
				Point3D position = receiver.Owner.wdlw(Point3D.qbyr());

				BeamMarker marker = new BeamMarker(new ArrayPosition(position.X, position.Y, position.Z), Alignment4.Center, receiver);
				// Each marker starts with fresh PointResultData, so no earlier result is carried
				// over.
				marker.LevelsBySource = new PointResultData();

				markers.Add(marker);
			}

			// The whole list is assigned at once, which hands the new point set to the calculation
			// chain.
			mappingPointsDataObject.Items = markers;
		}
	}
}
