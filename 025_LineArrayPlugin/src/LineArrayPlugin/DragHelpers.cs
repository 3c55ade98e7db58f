using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A straight hit line for a snapping drag (005's LineSegmentProximity under 025's names): a
    /// point maps to its offset from the nearest point of the line from Start to End, and Scale is
    /// how far off the line a point still snaps. Moving an end raises Changed.
    /// </summary>
    public class SnapState : ToolState
    {
        private Point2D start;
        private Point2D end;

        public SnapState(Point2D start, Point2D end, Axis minimumCursor, double scale, Axis maximumCursor)
        {
            this.start = start;
            this.end = end;
            MinimumCursor = minimumCursor;
            Scale = scale;
            MaximumCursor = maximumCursor;
        }

        public event Action Changed;

        public Point2D Start
        {
            get => start;
            set
            {
                start = value;
                EventHelper.Raise(Changed);
            }
        }

        public Point2D End
        {
            get => end;
            set
            {
                end = value;
                EventHelper.Raise(Changed);
            }
        }

        public double Scale { get; }

        public Axis MinimumCursor { get; }

        public Axis MaximumCursor { get; }

        public Point2D ToPoint(Point2D location)
        {
            Point2D direction = end - start;
            double lengthSquared = direction * direction;
            double t = lengthSquared == 0.0 ? 0.0 : Math.Max(0.0, Math.Min(1.0, ((location - start) * direction) / lengthSquared));
            return location - (start + direction * t);
        }
    }

    /// <summary>A 2-D mapping that can be undone: Forward maps a point, Inverse maps it back.</summary>
    internal interface ViewTransform
    {
        Point2D Forward(Point2D point);

        Point2D Inverse(Point2D point);
    }

    /// <summary>What a line-plane intersection found: whether the line meets the plane, and where along it.</summary>
    internal struct nmhk
    {
        public bool Hit;

        public double Parameter;
    }

    /// <summary>Where a straight line meets a plane.</summary>
    internal static class nmhl
    {
        /// <summary>
        /// The point where the line through the surface's Start and End meets the plane; state
        /// tells whether they meet and the point's fraction along the line (0 at Start, 1 at
        /// End). A line parallel to the plane gives Start and no hit.
        /// </summary>
        public static Point3D xqex(ISurface line, Plane3D plane, ref nmhk state)
        {
            Point3D normal = plane.Normal;
            Point3D direction = line.End - line.Start;
            double along = Dot(direction, normal);
            if (Math.Abs(along) < 1e-12)
            {
                state.Hit = false;
                state.Parameter = 0.0;
                return line.Start;
            }

            double t = (plane.Distance - Dot(line.Start, normal)) / along;
            state.Hit = true;
            state.Parameter = t;
            return line.Start + direction * t;
        }

        private static double Dot(Point3D a, Point3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    }
}
