/*
 * Keeps a coordinate frame derived from a source extent and a frame provider, and recomputes it
 * whenever either one reports a change. Update takes the X and Y parts of the source extent's
 * normal to form a direction, builds an AxisAngle from that direction and an axis taken from the
 * provider, applies it to the extent with TransformTriangle, and reads new X and Y axes from the
 * resulting frame. Extent and the Resized event expose the result, and Resized fires only when an
 * axis has moved past a small tolerance. The constructor attaches both handlers and runs Update
 * once, and Dispose detaches them.
 */
using System;
using System.Threading;

namespace LineArrayPlugin
{
    /// <summary>
    /// Implements both IProjectionBinding and IExtentSource, so it can itself act as the source
    /// extent for another AlignedPlane or a TransformedPlane.
    /// </summary>
    class AlignedPlane : PlaneBase, IProjectionBinding, IExtentSource, IDisposable
    {
        private readonly FrameProvider system;

        private readonly IExtentSource plane;

        private CoordinateFrame extent;

        private System.Action resized;

        /// <summary>
        /// Holds the last axes that were published. Update compares against these to decide whether
        /// anything changed, so the first Update publishes only if its axes differ from these
        /// starting values.
        /// </summary>
        private Point3D xAxis = Point3D.qbyr();

        private Point3D yAxis = Point3D.qbyr();

        public AlignedPlane(FrameProvider innerSystem, IExtentSource sourcePlane)
        {
            system = innerSystem;

            plane = sourcePlane;

            // Subscribing before the first Update means any later change in either input
            // recomputes the frame. The cast to CoordinateSource on the next line throws
            // InvalidCastException if the provider is not one.
            plane.Resized += Update;

            ((CoordinateSource)system).yogo += OnSystemChanged;

            // Resized has no subscribers yet, so this initial run only fills the fields. extent
            // stays at its default unless the axes move past the tolerance.
            Update();
        }

        public CoordinateFrame Extent => extent;

        public event System.Action Resized
        {
            // Lock-free add: read the current delegate, build the combined one, and swap it in
            // only if the field still holds what was read. If another thread replaced it in the
            // meantime, the loop retries with the new value, so no handler is lost. The object
            // casts force a reference comparison.
            add
            {
                System.Action current = resized;

                System.Action expected;

                System.Action combined;

                do
                {
                    expected = current;

                    combined = (System.Action)System.Delegate.Combine(expected, value);

                    current = Interlocked.CompareExchange(ref resized,
                                                combined,
                                                expected);
                }
                while ((object)current != (object)expected);
            }
            // Uses the same retry loop as add, with Delegate.Remove. Removing a handler that is
            // not attached leaves the list unchanged.
            remove
            {
                System.Action current = resized;

                System.Action expected;

                System.Action combined;

                do
                {
                    expected = current;

                    combined = (System.Action)System.Delegate.Remove(expected, value);

                    current = Interlocked.CompareExchange(ref resized,
                                                combined,
                                                expected);
                }
                while ((object)current != (object)expected);
            }
        }

        public void Dispose()
        {
            // Both detachments are needed, or the source and the provider keep calling Update on
            // this object.
            plane.Resized -= Update;

            ((CoordinateSource)system).yogo -= OnSystemChanged;
        }

        private void Update()
        {
            // The Y and X values swap places, with Y negated and z set to 0. So (a, b) in
            // X, Y order becomes (-b, a).
            Point3D direction = new Point3D(-GeometryOps.ydtx(plane.Extent, Point3D.qbyr())
                                                          .Normal
                                                          .Y,
                                                      GeometryOps.ydtx(plane.Extent,
                                                                Point3D.qbyr())
                                                          .Normal
                                                          .X,
                                                      0);

            Point3D axis = GeometryOps.ydty((CoordinateSource)system, new Point3D(1, 0, 0))
                                                         .qbyt(0);

            AxisAngle rotation = new AxisAngle();

            // The rotation is computed only when axis.LengthSquared exceeds 1e-10. Otherwise the
            // default-constructed AxisAngle is used.
            if (axis.LengthSquared > 1e-10)
            {
                rotation = AxisAngle.xpck(direction, axis);

                // Adding 2π before % matters because C#'s % keeps the sign of the dividend. An
                // nbxc of -π/2 gives 3π/2 here, not -π/2.
                double angle = rotation.nbxc + 2 * Math.PI;

                angle %= 2 * Math.PI;

                // An angle strictly between π/2 and 3π/2 causes the rotation to be rebuilt with
                // the direction reversed. For example, nbxc = π gives 3π mod 2π = π, which falls
                // in that range.
                if (angle > Math.PI / 2 && angle < 3 * Math.PI / 2)
                {
                    rotation = AxisAngle.xpck(-direction, axis);
                }
            }

            CoordinateFrame frame = GeometryOps.ydtx(GeometryOps.ydtx((CoordinateSource)system,
                                                           TriangleExtensions.TransformTriangle(rotation, plane.Extent)),
                                                  Point3D.qbyr());

            // Each axis is obtained by passing a unit 2D vector to frame.sojr.
            Point3D newXAxis = frame.sojr(new Point2D(1, 0));

            Point3D newYAxis = frame.sojr(new Point2D(0, 1));

            // Only a change above 1e-9, measured by LengthSquared, replaces the axes and raises Resized.
            // Smaller changes leave extent as it was, and no event is raised.
            if ((newXAxis - xAxis).LengthSquared > 1e-9 || (newYAxis - yAxis).LengthSquared > 1e-9)
            {
                xAxis = newXAxis;

                yAxis = newYAxis;

                // The plane and the frame both use the new axes, so Extent matches exactly the
                // axes just stored in xAxis and yAxis.
                Plane3D basePlane = new Plane3D(Point3D.qbyr(), newXAxis, newYAxis);

                extent = new CoordinateFrame(basePlane, Point3D.qbyr(), newXAxis, newYAxis);

                OnResized();
            }
        }

        /// <summary>
        /// Provider changes follow the same path as source resizes.
        /// </summary>
        private void OnSystemChanged()
        {
            Update();
        }

        private void OnResized()
        {
            resized?.Invoke();
        }
    }
}
