/*
 * Builds projections for receivers. ReceiverProjectionFactory checks and stores the shared height
 * source and the four scene collections, and each Provide call creates a ReceiverProjection around
 * one receiver. A ReceiverProjection owns a PlaneGeometry built from the receiver's owner and
 * position, which supplies Value and drives Updated. It also keeps a bounding box recomputed from
 * the global max height and the X extent of every item in the scene, refreshed when the height
 * changes or when any tracked collection raises klaq. Dispose releases the plane, the height
 * subscription and the tracked collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    using BoundingBox = LineArrayPlugin.SectionBounds;

    /// <summary>
    /// Exported for MEF. The null checks run in parameter order, so the first null argument decides
    /// which exception is thrown.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    class ReceiverProjectionFactory : IProvider<IPlacedItem>
    {
        private ILengthSource maxHeight;

        private IItemCollection2<ISectionItem> soundSources;

        private IItemCollection2<IItemContainer> audienceZones;

        private IItemCollection2<IPlacedItem> receivers;

        private IItemCollection2<ILabelItem> lineSegments;

        public ReceiverProjectionFactory(ILengthSource globalMaxHeight,
                                IItemCollection2<ISectionItem> soundSourceCollection,
                                IItemCollection2<IItemContainer> audienceZoneCollection,
                                IItemCollection2<IPlacedItem> receiverCollection,
                                IItemCollection2<ILabelItem> lineSegmentCollection)
        {
            if (globalMaxHeight == null)
            {
                throw new ArgumentNullException("Cannot create receiver projection " +
                                        "factory without valid global max " +
                                        "height.");
            }

            if (soundSourceCollection == null)
            {
                throw new ArgumentNullException("Cannot create receiver projection " +
                                        "factory without valid soundsource " +
                                        "collection.");
            }

            if (audienceZoneCollection == null)
            {
                throw new ArgumentNullException("Cannot create receiver projection " +
                                        "factory without valid audience zone " +
                                        "collection.");
            }

            if (receiverCollection == null)
            {
                throw new ArgumentNullException("Cannot create receiver projection " +
                                        "factory without valid receiver " +
                                        "collection.");
            }

            if (lineSegmentCollection == null)
            {
                throw new ArgumentNullException("Cannot create receiver projection " +
                                        "factory without valid " +
                                        "horizontal-line-segment collection.");
            }

            maxHeight = globalMaxHeight;

            soundSources = soundSourceCollection;

            audienceZones = audienceZoneCollection;

            receivers = receiverCollection;

            lineSegments = lineSegmentCollection;
        }


        public IProvidedItem Provide(IPlacedItem receiver)
        {
            // Every projection receives the same collection instances, so all receivers measure
            // the same scene.
            return new ReceiverProjection(receiver, maxHeight, soundSources, audienceZones, receivers, lineSegments);
        }
    }

    class ReceiverProjection : IProvidedItem, IDisposable
    {
        private readonly IPlacedItem receiver;

        private readonly ILengthSource maxHeight;

        private readonly IItemCollection2<IItemContainer> audienceZones;

        private readonly IItemCollection2<IPlacedItem> receivers;

        private readonly IItemCollection2<ILabelItem> lineSegments;

        private readonly IItemCollection2<ISectionItem> soundSources;

        /// <summary>
        /// These are tracked wrappers created from the plain collections. Their klaq events drive
        /// bounds updates, and this object disposes them.
        /// </summary>
        private readonly SyncCollection<IItemContainer> trackedAudienceZones;

        private readonly SyncCollection<IPlacedItem> trackedReceivers;

        private readonly SyncCollection<ILabelItem> trackedLineSegments;

        private readonly SyncCollection<ISectionItem> trackedSoundSources;

        /// <summary>
        /// Kept as one instance for the object's lifetime. Source always returns this same
        /// reference, and UpdateBounds changes its corners in place with uudi rather than replacing
        /// it.
        /// </summary>
        private readonly BoundingBox bounds = new BoundingBox(default(Point2D), default(Point2D));

        private readonly PlaneGeometry plane;


        public ReceiverProjection(IPlacedItem receiverItem, ILengthSource globalMaxHeight,
                     IItemCollection2<ISectionItem> soundSourceCollection,
                     IItemCollection2<IItemContainer> audienceZoneCollection,
                     IItemCollection2<IPlacedItem> receiverCollection,
                     IItemCollection2<ILabelItem> lineSegmentCollection)
        {
            receiver = receiverItem;

            maxHeight = globalMaxHeight;

            audienceZones = audienceZoneCollection;

            receivers = receiverCollection;

            lineSegments = lineSegmentCollection;

            soundSources = soundSourceCollection;

            trackedAudienceZones = TrackedCollections.xojf(audienceZones);

            trackedReceivers = TrackedCollections.xojf(receivers);

            trackedLineSegments = TrackedCollections.xojf(lineSegments);

            trackedSoundSources = TrackedCollections.xojf(soundSources);

            Subscribe();

            // The plane is created after Subscribe and before the first UpdateBounds, which reads
            // plane.Frame.
            plane = new PlaneGeometry(receiver.Owner, receiver.Position,
                                            new Point3D(0.0, 0, 1));

            UpdateBounds(); //Update manually.
        }


        public CoordinateFrame Value
        {
            get
            {
                return plane.Frame;
            }
        }

        public IBoundingBox Source
        {
            get
            {
                return bounds;
            }
        }

        /// <summary>
        /// Handlers are stored on the plane itself, so Updated fires each time the plane is
        /// recomputed. Changes to the bounds do not raise it.
        /// </summary>
        public event Action Updated
        {
            add
            {
                plane.Changed += value;
            }
            remove
            {
                plane.Changed -= value;
            }
        }

        /// <summary>
        /// The plane is disposed first, then the height subscription and the tracked collections
        /// are released.
        /// </summary>
        public void Dispose()
        {
            plane.Dispose();
            Unsubscribe();
        }

        private void Subscribe()
        {
            maxHeight.LengthChanged += UpdateBounds;
            trackedSoundSources.klaq += UpdateBounds;
            trackedAudienceZones.klaq += UpdateBounds;
            trackedLineSegments.klaq += UpdateBounds;
            trackedReceivers.klaq += UpdateBounds;
        }

        private void Unsubscribe()
        {
            maxHeight.LengthChanged -= UpdateBounds;
            trackedSoundSources.Dispose();
            trackedAudienceZones.Dispose();
            trackedLineSegments.Dispose();
            trackedReceivers.Dispose();
        }

        private void UpdateBounds()
        {
            // The box starts from a single Point2D.remv() point, and each uudi call feeds one more
            // point into it.
            BoundingBox extent = new BoundingBox(Enumerable.Repeat(Point2D.remv(), 1));

            // The top of the box comes from the global max height, placed at X = 0.
            extent.uudi(new Point2D(0, maxHeight.Length));

            IEnumerable<double> values =
                   ProjectionExtents.GetExtentValues(plane.Frame,
                                soundSources,
                                audienceZones,
                                receivers,
                                lineSegments);

            // GetExtentValues always includes 0, so Min is at most 0 and Max is at least 0. Items
            // at X 3 and 7 with height 10 give the points (7, 0), (0, 0) and (0, 10). Max and Min
            // each enumerate the query separately.
            extent.uudi(new Point2D(values.Max(), 0));

            extent.uudi(new Point2D(values.Min(), 0));

            // When the corner difference has a Length below 1, the points (0,0) and (1,1) are added.
            // A 0.4 result therefore grows to cover the unit square and never stays degenerate.
            if ((extent.siwj - extent.siwk).Length < 1)
            {
                extent.uudi(new Point2D(1.0, 1.0));

                extent.uudi(new Point2D(0.0, 0.0));
            }

            // Copying the corners into the long-lived bounds keeps up to date any consumer that
            // holds Source.
            bounds.uudi(extent.siwj, extent.siwk);
        }
    }
}
