/*
 * Collects the horizontal extent of a scene as seen in a given frame. Sound sources and receivers
 * contribute their owner's wdlw point, line segments contribute their two endpoints flattened onto
 * the XY plane, and audience zones contribute the ends of each shape's cut by the frame's plane.
 * GetExtentValues maps all these points through the frame and returns only their X coordinates,
 * which callers turn into a range with Max and Min.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal static class ProjectionExtents
    {
        /// <summary>
        /// The result is a lazy LINQ query, so each enumeration, such as separate Max and Min
        /// calls, re-reads all four collections.
        /// </summary>
        public static IEnumerable<double> GetExtentValues(CoordinateFrame frame,
                                          IItemCollection2<ISectionItem> soundSources,
                                          IItemCollection2<IItemContainer> audienceZones,
                                          IItemCollection2<IPlacedItem> receivers,
                                          IItemCollection2<ILabelItem> lineSegments)
        {
            // All points go through the frame, and only their X value is kept. The trailing 0.0
            // means the sequence is never empty, so Max and Min in callers do not throw on an
            // empty scene. It also means the range always includes 0: items at 3 and 7 give 0 to
            // 7.
            return GetPoints(soundSources)
                                    .Concat(GetPoints(frame, audienceZones))
                                    .Concat(GetPoints(receivers))
                                    .Concat(GetPoints(lineSegments))
                                    .Select(frame.sojr)
                                    .Select(point => point.X)
                                    .Concat(Enumerable.Repeat(0.0, 1));
        }

        private static IEnumerable<Point3D> GetPoints(IItemCollection2<IPlacedItem> receivers)
        {
            return receivers.Items
                                   .Select(receiver => receiver.Owner)
                                   .Select(owner => owner.wdlw(Point3D.qbyr()));
        }

        private static IEnumerable<Point3D> GetPoints(CoordinateFrame frame, IItemCollection2<IItemContainer> zones)
        {
            Point3D origin = frame.Origin;

            double distance = origin * frame.Normal;

            // The plane is rebuilt so that its distance is non-negative, with the normal flipped
            // when needed. A distance of -3 becomes 3 with the normal reversed.
            Plane3D plane = new Plane3D(frame.Normal * (distance > 0 ? 1.0 : -1.0),
                                        Math.Abs(distance));

            foreach (IItemContainer zone in zones.Items)
            {
                // The plane is passed to Intersector.yfol together with the zone's owner, and the
                // shapes are cut with the result. The section endpoints then go through
                // zone.Owner.wdlw.
                Plane3D localPlane = Intersector.yfol((FrameProvider)zone.Owner, plane);

                foreach (EdgeLoop loop in zone.Shapes)
                {
                    ISurface section = loop.tnth(localPlane);

                    // A shape whose cut is null contributes no points, so a zone the plane misses
                    // adds nothing to the range.
                    if (section != null)
                    {
                        yield return zone.Owner.wdlw(section.Start);

                        yield return zone.Owner.wdlw(section.End);
                    }
                }
            }
        }

        private static IEnumerable<Point3D> GetPoints(IItemCollection2<ILabelItem> lineSegments)
        {
            // Each segment yields exactly two points, the foreground end first and then the
            // background end.
            return lineSegments.Items.SelectMany(GetEndpoints);

            IEnumerable<Point3D> GetEndpoints(ILabelItem lineSegment)
            {
                List<Point3D> endpoints = new List<Point3D>();

                // Only the X and Y values of each end are used, with z set to 0.
                endpoints.Add(new Point3D(lineSegment.Foreground.X, lineSegment.Foreground.Y, 0));

                endpoints.Add(new Point3D(lineSegment.Background.X, lineSegment.Background.Y, 0));

                return endpoints;
            }
        }

        /// <summary>
        /// The overload is chosen by the collection's element type, and this one mirrors the
        /// receiver version.
        /// </summary>
        private static IEnumerable<Point3D> GetPoints(IItemCollection2<ISectionItem> soundSources)
        {
            return soundSources.Items.Select(source => source.Owner)
                                   .Select(owner => owner.wdlw(Point3D.qbyr()));
        }
    }
}
