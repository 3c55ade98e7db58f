/*
 * Adapts a projection item to IExtentSource: Extent and ConvertPoint read the projection's current
 * frame on every call, and each Updated of the projection is re-raised as Resized.
 */
using System;

namespace LineArrayPlugin
{
    internal class WrappedModelSource : IExtentSource
    {
        public WrappedModelSource(IProvidedItem projection)
        {
            if (projection == null)
            {
                throw new ArgumentNullException();
            }

            this.projection = projection;
            this.projection.Updated += OnUpdated;
        }

        public event Action Resized;

        public CoordinateFrame Extent => projection.Value;

        public Point2D ConvertPoint(Point3D point)
        {
            // Maps a model point to 2D through the frame current at call time.
            return projection.Value.Transform(point);
        }

        private void OnUpdated()
        {
            var handler = Resized;
            handler?.Invoke();
        }

        private readonly IProvidedItem projection;
    }
}
