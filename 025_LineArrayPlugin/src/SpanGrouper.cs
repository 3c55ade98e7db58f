using System;
using System.Collections.Generic;
using System.Linq;
using S4.Utils;

namespace LineArrayPlugin
{
    /// <summary>
    /// Caches the merged spans for one item and raises Triggered whenever the view extent, the
    /// frame source or the item state makes the cache stale.
    /// </summary>
    class SpanGrouper : IMonitor, IDisposable
    {
        private readonly IEditableItem model;
        private readonly IExtentSource extentSource;
        private readonly FrameProvider geometrySnapshotService;
        private List<PointPath> boundaries;

        public SpanGrouper(IEditableItem item, IExtentSource extent, FrameProvider frameProvider)
        {
            model = item;
            extentSource = extent;
            extentSource.Resized += Invalidate;
            geometrySnapshotService = frameProvider;
            ((CoordinateSource)geometrySnapshotService).yogo += Invalidate;
            model.StateChanged += Invalidate;
        }

        public event Action Triggered;

        /// <summary>
        /// Clearing the cache first means handlers of Triggered that call GetEvents get freshly
        /// computed spans.
        /// </summary>
        private void Invalidate()
        {
            boundaries = null;
            EventHelper.Raise(Triggered);
        }

        /// <summary>
        /// Only the Stopped state (the area settled after a change) clears the cache; all other
        /// states leave it as it is.
        /// </summary>
        private void Invalidate(PlaybackState state)
        {
            if (state == PlaybackState.Stopped)
            {
                Invalidate();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            extentSource.Resized -= Invalidate;
            ((CoordinateSource)geometrySnapshotService).yogo -= Invalidate;
            model.StateChanged -= Invalidate;
        }

        #endregion

        /// <summary>
        /// Returns each run of touching segments as one path, ordered by X. With segments [0,1],
        /// [1,2] and [3,4] the result is two paths: 0-1-2 and 3-4.
        /// </summary>
        public IEnumerable<PointPath> GetEvents()
        {
            if (boundaries != null)
            {
                return boundaries;
            }

            var shapes = model.Shapes;
            var layoutFrame = Intersector.yfol(geometrySnapshotService, extentSource.Extent.Plane);
            var segments =
                (from shape in shapes
                 let intersection = shape.tnth(layoutFrame)
                 where intersection != null
                 let start3d = ((CoordinateSource)geometrySnapshotService).wdlw(intersection.Start)
                 let end3d = ((CoordinateSource)geometrySnapshotService).wdlw(intersection.End)
                 let start2d = extentSource.Extent.sojr(start3d)
                 let end2d = extentSource.Extent.sojr(end3d)
                 let low = start2d.X < end2d.X ? start2d : end2d
                 let high = start2d.X < end2d.X ? end2d : start2d
                 let segment = new Segment2D(low, high)
                 orderby segment.Start.X
                 select segment).ToList();

            // An empty result is not cached, so the next call computes it again.
            if (segments.Count == 0)
                return new List<PointPath>();

            var localResult = new List<PointPath>();
            var adjacentBetweenLineLocations = new PointPath();
            segments.Sort((left, right) => {
                var x = left.Start.X;
                return x.CompareTo(right.Start.X);
            });
            // The first segment is also visited by the loop. Its start matches the seeded point
            // with zero gap, so only its end is appended there.
            adjacentBetweenLineLocations.AddPoint(segments[0].Start);
            foreach (var item in segments)
            {
                // A segment continues the current path when its start lies within 1E-6 of the
                // path's last point. Any larger gap starts a new path.
                if ((item.Start - adjacentBetweenLineLocations.LastPoint).Length < 1E-6)
                {
                    adjacentBetweenLineLocations.AddPoint(item.End);
                    continue;
                }
                localResult.Add(adjacentBetweenLineLocations);
                adjacentBetweenLineLocations = new PointPath();
                adjacentBetweenLineLocations.AddPoint(item.Start);
                adjacentBetweenLineLocations.AddPoint(item.End);
            }

            // The last open path is never added inside the loop, so it is added here.
            localResult.Add(adjacentBetweenLineLocations);
            boundaries = localResult;
            return boundaries;
        }
    }
}
