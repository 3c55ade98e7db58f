/*
 * Finds the child item whose triangle lies under a 2D point and picks the triangle whose plane
 * height there is closest to a reference value. The point is mapped through each container's
 * Owner.wdlv and reduced to X and Y. A shape counts when nmhr.vonx accepts the triangle formed by
 * its first three vertices for that mapped point. Each hit stores the Z at which a vertical ray
 * meets the shape's plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal class RayHitFinder : IHitTester
    {
        public bool TryFindHit(IItemCollection2<IItemContainer> items, Point2D point, double reference, out HitPoint hit)
        {
            IEnumerable<HitResult> candidates = FindCandidates(items, point);
            return TrySelectNearest(reference, candidates, out hit);
        }

        private bool TrySelectNearest(double reference, IEnumerable<HitResult> candidates, out HitPoint hit)
        {
            // If there are no candidates, the method returns false and the hit is null.
            if (!candidates.Any())
            {
                hit = null;
                return false;
            }

            hit = SelectNearest(candidates, reference);
            return true;
        }

        private IEnumerable<HitResult> FindCandidates(IItemCollection2<IItemContainer> items, Point2D point)
        {
            // ToArray runs the query once, so Any and Aggregate below work on the same fixed
            // results.
            return (from container in items.Items
                    let position = container.Owner.wdlv(new Point3D(point.X, point.Y, 0d))
                    let projected = new Point2D(position.X, position.Y)
                    from child in container.Children
                    from shape in child.Shapes
                    let triangle = new Triangle2(new Point2D[]
                    {
                        new Point2D(shape[0].X, shape[0].Y),
                        new Point2D(shape[1].X, shape[1].Y),
                        new Point2D(shape[2].X, shape[2].Y)
                    })
                    where nmhr.vonx(triangle, projected)
                    select new HitResult(child, shape, projected)).ToArray();
        }

        private HitPoint SelectNearest(IEnumerable<HitResult> candidates, double reference)
        {
            // Ties keep the earlier candidate. With reference 5 and heights 2, 7, 3, the
            // differences are 3, 2, 2: 7 replaces 2, and 3 does not replace 7, so 7 is returned.
            HitResult nearest = candidates.Aggregate((first, second) =>
                Math.Abs(first.Distance - reference) > Math.Abs(second.Distance - reference) ? second : first);
            return new HitPoint(nearest.Item, nearest.Distance);
        }

        internal class HitResult
        {
            public HitResult(IEditableItem item, EdgeLoop shape, Point2D point)
            {
                Item = item;
                Distance = ComputeHeight(shape, point);
            }

            public IEditableItem Item { get; private set; }

            public double Distance { get; private set; }

            private double ComputeHeight(EdgeLoop shape, Point2D point)
            {
                // The plane goes through the first vertex and is spanned by the edges to the
                // second and third vertices.
                Plane3D plane = new Plane3D(shape[0], shape[1] - shape[0], shape[2] - shape[0]);
                // A vertical segment at the point runs from Z -999 to Z 999, and the Z where it
                // meets the plane becomes Distance.
                ISurface ray = new ISurface(new Point3D(point.X, point.Y, -999d), new Point3D(point.X, point.Y, 999d));
                nmhk state = default(nmhk);
                return nmhl.xqex(ray, plane, ref state).Z;
            }
        }
    }
}
