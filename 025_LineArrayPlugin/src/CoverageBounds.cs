/*
 * Computes a 2D bounding box of a section's handles: each handle's start and end point is
 * transformed through its header's anchor, then through the section owner, then projected, and the
 * box spans the minimum and maximum projected X and Y. With no handles, the box collapses to the
 * projected origin of the owner's frame.
 */
using System.Linq;
namespace LineArrayPlugin {
    internal static class CoverageBounds {
        internal static BoundingBox2 ComputeBounds(ISectionItem section, ProjectionTransform projection) {
            var points = (from header in section.Headers
                          from handle in header.Handles
                          from point in new[] {
                              handle.Start,
                              handle.End
                          }
                          let local = ((IRenderTarget)header.Anchor).Transform(point)
                          let world = section.Owner.Transform(local)
                          select projection.Project(world)).ToArray();
            if (points.Any()) {
                return new BoundingBox2(new Point2D(points.Min((p) => p.X), points.Min((p) => p.Y)), new Point2D(points.Max((p) => p.X), points.Max((p) => p.Y)));
            }
            var origin = projection.Project(section.Owner.Frame.Origin);
            return new BoundingBox2(origin, origin);
        }
    }
}
