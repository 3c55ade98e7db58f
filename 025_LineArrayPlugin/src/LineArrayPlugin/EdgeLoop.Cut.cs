using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The cut of a loop by a plane.
    /// </summary>
    public partial class EdgeLoop
    {
        /// <summary>
        /// Where the plane cuts the loop: the piece between the two points where the loop's edges
        /// cross the plane, or null when the plane misses the loop (or only touches one corner).
        /// </summary>
        public ISurface tnth(Plane3D plane)
        {
            List<Point3D> hits = new List<Point3D>();
            for (int i = 0; i < points.Count; i++)
            {
                Point3D a = points[i];
                Point3D b = points[(i + 1) % points.Count];
                double da = Side(plane, a);
                double db = Side(plane, b);
                if (da == 0.0)
                {
                    AddHit(hits, new Point3D(a.X, a.Y, a.Z));
                }
                if (da * db < 0.0)
                {
                    double t = da / (da - db);
                    AddHit(hits, new Point3D(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t));
                }
            }
            return hits.Count < 2 ? null : new ISurface(hits[0], hits[hits.Count - 1]);
        }

        private static double Side(Plane3D plane, Point3D p)
        {
            return plane.Normal.X * p.X + plane.Normal.Y * p.Y + plane.Normal.Z * p.Z - plane.Distance;
        }

        private static void AddHit(List<Point3D> hits, Point3D point)
        {
            foreach (Point3D hit in hits)
            {
                if (hit.X == point.X && hit.Y == point.Y && hit.Z == point.Z)
                {
                    return;
                }
            }
            hits.Add(point);
        }
    }
}
