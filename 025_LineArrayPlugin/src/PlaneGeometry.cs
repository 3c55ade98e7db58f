/*
 * Maintains a coordinate frame attached to a DefaultSolver and recomputes it whenever the solver
 * raises yogo. Update builds a rotation about the Z axis from an angle computed from solver.mtgm.
 * It passes the stored direction through rotation.xpcl, qbyt and qbyr to get the frame's X axis,
 * and builds a plane with a horizontal normal perpendicular to that axis, using Z as the frame's
 * second axis. Each recomputation raises Changed, and Dispose detaches from the solver only once.
 */
using System;
using System.Threading;

namespace LineArrayPlugin
{
    class PlaneGeometry : IDisposable
    {
        private readonly Point3D direction;

        private readonly Point3D normal;

        private readonly DefaultSolver solver;

        private CoordinateFrame frame;

        private bool disposed;

        private Action changed;

        private void OnChanged()
        {
            changed?.Invoke();
        }

        public PlaneGeometry(DefaultSolver owner, Point3D position, Point3D up)
        {
            direction = position;

            normal = up;

            solver = owner;

            // Changed has no subscribers when the constructor's Update runs, so that first
            // notification reaches nobody. Callers read Frame directly after construction.
            solver.yogo += OnSolverChanged;

            Update();
        }

        public CoordinateFrame Frame => frame;

        public event Action Changed
        {
            // Lock-free add: the compare-and-swap is retried until no other thread has changed the
            // delegate between the read and the write.
            add
            {
                Action current = changed,
                           expected,
                           combined;

                do
                {
                    expected = current;

                    combined = (Action) Delegate.Combine(expected, value);

                    current = Interlocked.CompareExchange(ref changed, combined, expected);
                }
                while ((object)current != (object)expected);
            }
            remove
            {
                Action current = changed,
                           expected,
                           combined;

                do
                {
                    expected = current;

                    combined = (Action)Delegate.Remove(expected, value);

                    current = Interlocked.CompareExchange(ref changed, combined, expected);
                }
                while ((object)current != (object)expected);
            }
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls harmless, because the solver handler is
            // removed only once.
            if (!disposed)
            {
                solver.yogo -= OnSolverChanged;

                disposed = true;
            }
        }

        private void OnSolverChanged()
        {
            Update();
        }

        private void Update()
        {
            double angle = AngleCalculator.fmeg(GeometryExtensions.ReverseRotation(solver.mtgm)).Item1;

            AxisAngle rotation = new AxisAngle(new Point3D(0, 0, 1),
                                              angle);

            Point3D point = solver.wdlw(Point3D.qbyr());

            Point3D origin = point.qbyt(0);

            point = rotation.xpcl(direction);

            point = point.qbyt(0);

            Point3D xAxis = point.qbyr();

            // xAxis with Y and X swapped and Y negated, z set to 0, giving a horizontal
            // vector perpendicular to it.
            Point3D planeNormal = new Point3D(-xAxis.Y,
                                               xAxis.X,
                                               0);

            Point3D zAxis = new Point3D(0, 0, 1);

            // The dot product gives the signed distance from the world origin of the plane through
            // origin.
            double distance = planeNormal * origin;

            // Flipping the normal keeps distance non-negative. For normal (0, 1, 0) and origin (0,
            // -5, 0), distance -5 becomes 5 and the normal becomes (0, -1, 0).
            if (distance < 0.0)
            {
                planeNormal = -planeNormal;

                distance = -distance;
            }

            Plane3D plane = new Plane3D(planeNormal, distance);

            // Changed is raised on every Update, with no check of whether the frame actually
            // moved.
            frame = new CoordinateFrame(plane, origin, xAxis, zAxis);

            OnChanged();
        }
    }
}
