using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The hover constraint of a drag tool: the pointer is drawn to the ring of the given radius
    /// around Location (to Location itself for radius 0), with the cursor limits and view scale
    /// of a tool state. The tool moves Location with the item it drags.
    /// </summary>
    public class HoverState : ToolState
    {
        private Point2D location;

        public HoverState(Point2D location, double radius, Axis minimumCursor, double scale, Axis maximumCursor)
        {
            this.location = location;
            Radius = radius;
            MinimumCursor = minimumCursor;
            Scale = scale;
            MaximumCursor = maximumCursor;
        }

        public event Action Changed;

        public Point2D Location
        {
            get { return location; }
            set
            {
                location = value;
                Changed?.Invoke();
            }
        }

        public double Radius { get; }

        public double Scale { get; }

        public Axis MinimumCursor { get; }

        public Axis MaximumCursor { get; }

        /// <summary>The point of the ring nearest to the given one.</summary>
        public Point2D ToPoint(Point2D point)
        {
            Point2D offset = point - location;
            double length = Math.Sqrt(offset.X * offset.X + offset.Y * offset.Y);
            if (Radius == 0 || length == 0)
            {
                return new Point2D(location.X + Radius, location.Y);
            }
            return location + offset * (Radius / length);
        }
    }

    /// <summary>
    /// The box around a set of 3-D points (a sound source's handle points), for overlap and
    /// stacking tests: Min/Max along each axis; Left/Right are the x bounds, Top/Bottom the y
    /// bounds.
    /// </summary>
    public class FormattingStyle
    {
        public FormattingStyle(IEnumerable<Point3D> points)
        {
            var list = points.ToList();
            if (list.Count == 0)
            {
                throw new ArgumentException("A box needs at least one point.", "points");
            }
            MinX = list.Min(p => p.X);
            MaxX = list.Max(p => p.X);
            MinY = list.Min(p => p.Y);
            MaxY = list.Max(p => p.Y);
            MinZ = list.Min(p => p.Z);
            MaxZ = list.Max(p => p.Z);
        }

        public double MinX { get; }

        public double MaxX { get; }

        public double MinY { get; }

        public double MaxY { get; }

        public double MinZ { get; }

        public double MaxZ { get; }

        public double Left => MinX;

        public double Right => MaxX;

        public double Top => MinY;

        public double Bottom => MaxY;
    }

    /// <summary>The box of one sound source (the stacking code names it BorderBox).</summary>
    internal interface IFormatting
    {
        FormattingStyle Bounds { get; }

        FormattingStyle BorderBox { get; }
    }
}
