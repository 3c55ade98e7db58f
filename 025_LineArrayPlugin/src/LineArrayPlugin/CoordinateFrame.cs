using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A plane in space (023's Plane on 025's points): through a point and spanned by two
    /// directions, or given by its normal and its distance from the origin along that normal.
    /// </summary>
    public class Plane3D
    {
        public Plane3D(Point3D normal, double distance)
        {
            Normal = CoordinateFrame.Unit(normal);
            Distance = distance;
            Point = Normal * distance;
            First = CoordinateFrame.AnyPerpendicular(Normal);
            Second = CoordinateFrame.Cross(Normal, First);
        }

        public Plane3D(Point3D point, Point3D first, Point3D second)
        {
            Point = point;
            First = first;
            Second = second;
            Normal = CoordinateFrame.Unit(CoordinateFrame.Cross(first, second));
            Distance = CoordinateFrame.Dot(Normal, point);
        }

        /// <summary>The plane through three points given as 014 vectors (the same x, y, z).</summary>
        public Plane3D(Vector3 point, Vector3 first, Vector3 second)
            : this(ToPoint(point), ToPoint(first), ToPoint(second))
        {
        }

        /// <summary>A point of the plane.</summary>
        public Point3D Point { get; }

        public Point3D First { get; }

        public Point3D Second { get; }

        /// <summary>The unit normal (First crossed with Second).</summary>
        public Point3D Normal { get; }

        /// <summary>The distance of the plane from the origin along Normal.</summary>
        public double Distance { get; }

        internal static Point3D ToPoint(Vector3 v) => new Point3D(v.X, v.Y, v.Z);
    }

    /// <summary>
    /// 2-D coordinates laid into a plane in space (023's Frame on 025's points): an origin and two
    /// axes. A view's projection maps a point of space to its coordinates in the frame (Map,
    /// Project, Convert, Transform, sojr with a 3-D point) and back (the same names with a 2-D
    /// point, ToWorld). The axes may carry a scale, as a screen frame does; a point off the plane
    /// maps to the coordinates of its foot on the plane.
    /// </summary>
    public class CoordinateFrame
    {
        private readonly Point3D origin;
        private readonly Point3D xAxis;
        private readonly Point3D yAxis;

        /// <summary>The plane itself: origin at its point, x along its first direction laid flat.</summary>
        public CoordinateFrame(Plane3D plane)
            : this(plane, plane.Point, plane.First)
        {
        }

        /// <summary>Unit axes: x along the direction laid into the plane, y at right angles to it.</summary>
        public CoordinateFrame(Plane3D plane, Point3D origin, Point3D direction)
        {
            Plane = plane;
            this.origin = origin;
            Point3D normal = plane.Normal;
            xAxis = Unit(direction - normal * Dot(direction, normal));
            yAxis = Cross(normal, xAxis);
        }

        /// <summary>The axes as given.</summary>
        public CoordinateFrame(Plane3D plane, Point3D origin, Point3D xAxis, Point3D yAxis)
        {
            Plane = plane;
            this.origin = origin;
            this.xAxis = xAxis;
            this.yAxis = yAxis;
        }

        public Plane3D Plane { get; }

        public Point3D Origin => origin;

        public Point3D XAxis => xAxis;

        public Point3D YAxis => yAxis;

        /// <summary>The unit normal of the plane.</summary>
        public Point3D Normal => Plane.Normal;

        /// <summary>The point of space at these frame coordinates.</summary>
        public Point3D ToWorld(Point2D point) => origin + xAxis * point.X + yAxis * point.Y;

        /// <summary>The frame coordinates of a point of space.</summary>
        public Point2D ToFrame(Point3D point)
        {
            Point3D offset = point - origin;
            double xx = Dot(xAxis, xAxis);
            double xy = Dot(xAxis, yAxis);
            double yy = Dot(yAxis, yAxis);
            double dx = Dot(offset, xAxis);
            double dy = Dot(offset, yAxis);
            double det = xx * yy - xy * xy;
            if (det == 0.0)
            {
                throw new InvalidOperationException("The frame's axes are parallel.");
            }

            return new Point2D((dx * yy - dy * xy) / det, (dy * xx - dx * xy) / det);
        }

        public Point2D Map(Point3D point) => ToFrame(point);

        public Point3D Map(Point2D point) => ToWorld(point);

        public Point2D Project(Point3D point) => ToFrame(point);

        public Point3D Project(Point2D point) => ToWorld(point);

        public Point2D Convert(Point3D point) => ToFrame(point);

        public Point3D Convert(Point2D point) => ToWorld(point);

        public Point2D Transform(Point3D point) => ToFrame(point);

        public Point3D Transform(Point2D point) => ToWorld(point);

        public Point2D sojr(Point3D point) => ToFrame(point);

        /// <summary>A point of space (metres) where the frame shows it.</summary>
        public Point2D TransformMeterInPixelLoc(Point3D point) => ToFrame(point);

        public Point3D sojr(Point2D point) => ToWorld(point);

        internal static double Dot(Point3D a, Point3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        internal static Point3D Cross(Point3D a, Point3D b) =>
            new Point3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        internal static Point3D Unit(Point3D v)
        {
            double length = Math.Sqrt(Dot(v, v));
            if (length == 0.0)
            {
                throw new ArgumentException("A direction of zero length has no unit vector.");
            }

            return v / length;
        }

        /// <summary>A unit vector at right angles to the given unit normal: world x laid flat, or world y.</summary>
        internal static Point3D AnyPerpendicular(Point3D normal)
        {
            Point3D x = new Point3D(1, 0, 0);
            Point3D flat = x - normal * Dot(x, normal);
            if (Dot(flat, flat) < 1e-12)
            {
                Point3D y = new Point3D(0, 1, 0);
                flat = y - normal * Dot(y, normal);
            }

            return Unit(flat);
        }
    }
}
