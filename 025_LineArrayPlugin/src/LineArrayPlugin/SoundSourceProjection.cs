using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The side view's section frame through a sound source: the vertical plane along the
    /// source's aiming axis (its Start direction; End is its vertical). Like the receiver
    /// projection, its bounds cover the horizontal extent of every sound source, zone, receiver
    /// and line segment cut by the plane, and heights from 0 (or the source's lowest point, when
    /// it hangs below the floor) up to the global max height. The bounds setting (the side view's
    /// settings: switches and pixel distances) sets no limit of the section. They are recomputed
    /// whenever the height or a tracked collection changes; Updated tells that the frame moved.
    /// </summary>
    internal class SoundSourceProjection : IProvidedItem, IDisposable
    {
        private readonly ILengthSource maxHeight;
        private readonly IItemCollection2<ISectionItem> soundSources;
        private readonly IItemCollection2<IItemContainer> audienceZones;
        private readonly IItemCollection2<IPlacedItem> receivers;
        private readonly IItemCollection2<ILabelItem> lineSegments;
        private readonly SyncCollection<ISectionItem> trackedSoundSources;
        private readonly SyncCollection<IItemContainer> trackedAudienceZones;
        private readonly SyncCollection<IPlacedItem> trackedReceivers;
        private readonly SyncCollection<ILabelItem> trackedLineSegments;
        private readonly Rectangle2 bounds = new Rectangle2(default(Point2D), default(Point2D));
        private readonly PlaneGeometry plane;
        private readonly ISectionItem source;

        public SoundSourceProjection(ISectionItem soundSource, ILengthSource globalMaxHeight,
                     IItemCollection2<ISectionItem> soundSourceCollection,
                     IItemCollection2<IItemContainer> audienceZoneCollection,
                     IItemCollection2<IPlacedItem> receiverCollection,
                     IItemCollection2<ILabelItem> lineSegmentCollection,
                     IBoundsSetting boundsSetting)
        {
            maxHeight = globalMaxHeight;
            soundSources = soundSourceCollection;
            audienceZones = audienceZoneCollection;
            receivers = receiverCollection;
            lineSegments = lineSegmentCollection;

            trackedSoundSources = TrackedCollections.xojf(soundSources);
            trackedAudienceZones = TrackedCollections.xojf(audienceZones);
            trackedReceivers = TrackedCollections.xojf(receivers);
            trackedLineSegments = TrackedCollections.xojf(lineSegments);

            plane = new PlaneGeometry(soundSource.Owner, soundSource.Start, new Point3D(0.0, 0, 1));
            source = soundSource;

            Subscribe();
            UpdateBounds();
        }

        public CoordinateFrame Value => plane.Frame;

        public IBoundingBox Source => bounds;

        public event Action Updated
        {
            add { plane.Changed += value; }
            remove { plane.Changed -= value; }
        }

        /// <summary>Releases the plane and the tracked collections; the collections passed in are left alone.</summary>
        public void Dispose()
        {
            maxHeight.LengthChanged -= UpdateBounds;
            trackedSoundSources.Dispose();
            trackedAudienceZones.Dispose();
            trackedReceivers.Dispose();
            trackedLineSegments.Dispose();
            plane.Dispose();
        }

        private void Subscribe()
        {
            maxHeight.LengthChanged += UpdateBounds;
            trackedSoundSources.klaq += UpdateBounds;
            trackedAudienceZones.klaq += UpdateBounds;
            trackedReceivers.klaq += UpdateBounds;
            trackedLineSegments.klaq += UpdateBounds;
        }

        private void UpdateBounds()
        {
            // The extent values always hold 0, so Min and Max have something to work on.
            List<double> values = ProjectionExtents.GetExtentValues(plane.Frame, soundSources, audienceZones, receivers, lineSegments).ToList();
            double left = values.Min();
            double right = values.Max();
            double bottom = Math.Min(0.0, CoverageBounds.ComputeBounds(source, plane.Frame).Min.Y);
            double top = maxHeight.Length;

            // A degenerate section grows to cover at least one unit each way.
            if (right - left < 1)
            {
                right = left + 1;
            }

            if (top - bottom < 1)
            {
                top = bottom + 1;
            }

            bounds.SetBounds(new Point2D(left, bottom), new Point2D(right, top));
        }
    }
}
