/*
 * Exposes a projection as a readable channel: ReadItems maps 2D grid points to model points
 * through the projection's current frame. Refresh runs on both Updated and Source.Changed. It
 * reloads the frame, rebuilds Source as a new SectionBounds and calls UpdateCallback, which
 * defaults to NotifyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    using BoundingBox = LineArrayPlugin.SectionBounds;

    internal class ProjectionView : DataObjectBase, IChannelReader, IChangeNotifier, IDisposable
    {
        public ProjectionView(IProvidedItem projection)
            : base((DataObjectType)3)
        {
            // Must be set before Refresh, which invokes the callback without a null check.
            UpdateCallback = NotifyChanged;
            this.projection = projection;
            Refresh();
            this.projection.Updated += Refresh;
            this.projection.Source.Changed += Refresh;
        }

        public IBoundingBox Source { get; private set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action UpdateCallback { get; set; }

        public void Dispose()
        {
            projection.Updated -= Refresh;
            projection.Source.Changed -= Refresh;
        }

        public IEnumerable<ProjectedPoint> ReadItems(IEnumerable<Point2D> points)
        {
            // Lazy: the frame in use is the one current when the result is enumerated, and every
            // point gets distance 0.
            return points.Select(point => new ProjectedPoint(MapToModel(point), 0d));
        }

        private CoordinateFrame Frame { get; set; }

        private void Refresh()
        {
            Frame = projection.Value;
            Source = new BoundingBox(projection.Source);
            UpdateCallback.Invoke();
        }

        private Point3D MapToModel(Point2D point)
        {
            return Frame.Transform(point);
        }

        private readonly IProvidedItem projection;
    }
}
