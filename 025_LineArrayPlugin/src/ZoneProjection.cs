/*
 * Projects an audience zone onto a plane and keeps a bounding box of the zone's projected points.
 * A PlaneGeometry built from the zone's owner and position supplies the frame. A change of that
 * frame recomputes the box and raises Updated, while a change of the global max height or a
 * Deselected event on the zone recomputes the box without raising Updated. The box is one instance
 * for the object's lifetime, changed in place through uudi, so Source always returns the same
 * reference.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    using BoundingBox = LineArrayPlugin.SectionBounds;

    class ZoneProjection : IProvidedItem, IDisposable
    {
        private readonly PlaneGeometry plane;

        private readonly IItemContainer zone;

        private readonly BoundingBox bounds;

        private readonly ILengthSource maxHeight;

        private System.Action updated;

        public ZoneProjection(IItemContainer audienceZone, ILengthSource globalMaxHeight)
        {
            zone = audienceZone;

            plane = new PlaneGeometry(zone.Owner,
                                            zone.Position,
                                            new Point3D(0, 0, 1));

            // Subscribing after construction means the plane's first notification, raised inside
            // its own constructor, does not reach OnPlaneChanged. The constructor computes the
            // bounds itself instead.
            plane.Changed += OnPlaneChanged;

            zone.Deselected += OnZoneDeselected;

            // maxHeight must be set before CalculateBounds below, because that method reads its
            // Length.
            maxHeight = globalMaxHeight;

            maxHeight.LengthChanged += OnMaxHeightChanged;

            bounds = CalculateBounds();
        }

        public CoordinateFrame Value
        {
            get
            {
                return plane.Frame;
            }
        }

        public IBoundingBox Source => bounds;

        public event System.Action Updated
        {
            add
            {
                System.Action current = updated,
                                         expected,
                                         combined;

                do
                {
                    expected = current;

                    combined = (System.Action)System.Delegate.Combine(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref updated,
                                                                        combined,
                                                                        expected);
                }
                while ((object)current != (object)expected);
            }
            remove
            {
                System.Action current = updated,
                                         expected,
                                         combined;

                do
                {
                    expected = current;

                    combined = (System.Action)System.Delegate.Remove(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref updated,
                                                                        combined,
                                                                        expected);

                }
                while ((object)current != (object)expected);
            }
        }

        /// <summary>
        /// Every subscription made in the constructor is undone here, and the handlers are detached
        /// before the plane is disposed.
        /// </summary>
        public void Dispose()
        {
            plane.Changed -= OnPlaneChanged;

            zone.Deselected -= OnZoneDeselected;

            maxHeight.LengthChanged -= OnMaxHeightChanged;

            plane.Dispose();
        }

        /// <summary>
        /// This is the only handler that raises Updated, and it does so after the bounds are
        /// refreshed, so subscribers see current bounds.
        /// </summary>
        private void OnPlaneChanged()
        {
            UpdateBounds();

            OnUpdated();
        }

        private void OnMaxHeightChanged()
        {
            UpdateBounds();
        }

        private void OnZoneDeselected()
        {
            UpdateBounds();
        }

        private void UpdateBounds()
        {
            BoundingBox extent = CalculateBounds();

            bounds.uudi(extent.siwj, extent.siwk);
        }

        /// <summary>
        /// Three points feed the box: zone.Owner.wdlw applied to Point3D.qbyr(), zone.Owner.wdlw
        /// applied to zone.Position.qbyr() scaled by zone.Scale, and that first point passed
        /// through qbyt with the max height. Each point is mapped to 2D by the current plane frame.
        /// </summary>
        private BoundingBox CalculateBounds()
        {
            List<Point3D> points
                       = new List<Point3D>();

            Point3D origin = zone.Owner.wdlw(Point3D.qbyr());

            points.Add(origin);

            points.Add(zone.Owner.wdlw(zone.Position.qbyr() * zone.Scale));

            points.Add(origin.qbyt(maxHeight.Length));

            IEnumerable<Point3D> source = points;

            IEnumerable<Point2D> projected = System.Linq.Enumerable.Select(source, Project);

            return new BoundingBox(projected);
        }

        private void OnUpdated()
        {
            updated?.Invoke();
        }

        /// <summary>
        /// Reads plane.Frame on every call, so each projection uses the latest frame.
        /// </summary>
        private Point2D Project(Point3D point)
        {
            return plane.Frame.sojr(point);
        }
    }
}
