using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The hit line along which a connector's direction is dragged: from the header's start along
    /// its direction (200 model units in the view plane), clipped at the barriers, in the frame of
    /// the dragged node. A point maps to its offset from the nearest point of that line; the line
    /// follows the header, the plane and the node, and each change raises Changed.
    /// </summary>
    internal class DragRangeLimiter : ToolState, IDisposable
    {
        private const double Reach = 200.0;

        private readonly IHeaderItem header;
        private readonly IExtentSource projection;
        private readonly IRecordSource barriers;
        private readonly ParentPosition metrics;
        private Segment2D range;

        public DragRangeLimiter(IHeaderItem header, IExtentSource projection, IRecordSource barriers, ParentPosition metrics)
        {
            this.header = header;
            this.projection = projection;
            this.barriers = barriers;
            this.metrics = metrics;
            this.projection.Resized += Update;
            this.metrics.Changed += Update;
            Update();
        }

        public event Action Changed;

        public double Scale => 0.0;

        public Axis MinimumCursor => Axis.None;

        public Axis MaximumCursor => Axis.None;

        public Point2D ToPoint(Point2D location)
        {
            Point2D direction = range.End - range.Start;
            double lengthSquared = direction * direction;
            double t = lengthSquared == 0.0 ? 0.0 : Math.Max(0.0, Math.Min(1.0, ((location - range.Start) * direction) / lengthSquared));
            return location - (range.Start + direction * t);
        }

        public void Dispose()
        {
            projection.Resized -= Update;
            metrics.Changed -= Update;
        }

        private void Update()
        {
            Point2D start = projection.Extent.Map(header.Anchor.ToGlobal(header.Start));
            Point2D origin = projection.Extent.Map(header.Anchor.ToGlobal(IPosition.Origin()));
            Point2D direction = (projection.Extent.Map(header.Anchor.ToGlobal(header.End)) - origin).Normalize();
            Point2D end = start + direction * Reach;
            range = ClipExtensions.ClipTo(barriers, new Segment2D(metrics.ToLocal(start), metrics.ToLocal(end)));
            EventHelper.Raise(Changed);
        }
    }
}
