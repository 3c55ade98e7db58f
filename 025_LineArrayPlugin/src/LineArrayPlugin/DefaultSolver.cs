using System;
using System.Collections.ObjectModel;

namespace LineArrayPlugin
{
    /// <summary>
    /// A placed frame of the scene (a source, an element, a zone): it maps a local point to the
    /// global frame by turning it by each of Drawables in order, then by Rotation (also
    /// Orientation, mtgm), and moving it by Translation (also Position, Location, mtgl) plus each of
    /// Constraints. Moved (also yogo, Changed) is raised after every change. As a header's anchor
    /// it is also the IRenderTarget that the views cast it to.
    /// </summary>
    internal class DefaultSolver : IScene, CoordinateSource, FrameProvider, IRenderTarget
    {
        public DefaultSolver()
        {
            Translation = new SolverTranslation();
            Rotation = new SolverRotation();
            Constraints = new PartList<Placement>();
            Drawables = new PartList<AxisAngle>();
            Translation.Changed += RaiseMoved;
            Rotation.Changed += RaiseMoved;
            Constraints.Changed += RaiseMoved;
            Drawables.Changed += RaiseMoved;
        }

        /// <summary>A frame turned by the rotation and moved by the placement.</summary>
        public DefaultSolver(AxisAngle rotation, Placement placement)
            : this()
        {
            Rotation.Set(rotation);
            Translation.Set(placement);
        }

        /// <summary>A frame with a copy of the given turn and shift.</summary>
        public DefaultSolver(SolverRotation rotation, SolverTranslation translation)
            : this(rotation.Value, new Placement(translation.Offset))
        {
        }

        public SolverTranslation Translation { get; }

        public SolverTranslation Position => Translation;

        public SolverTranslation mtgl => Translation;

        public SolverRotation Rotation { get; }

        public SolverRotation Orientation => Rotation;

        public SolverRotation mtgm => Rotation;

        public SolverTranslation Location => Translation;

        /// <summary>The frame's own shift, read for where the frame sits (Reference.Position,
        /// Frame.Origin) and set to move it (Placement.Position).</summary>
        public SolverTranslation Reference => Translation;

        public SolverTranslation Frame => Translation;

        public SolverTranslation Placement => Translation;

        /// <summary>Further shifts, added to Translation.</summary>
        public PartList<Placement> Constraints { get; }

        /// <summary>Further turns, applied before Rotation, first one first.</summary>
        public PartList<AxisAngle> Drawables { get; }

        public event Action Moved;

        public event Action yogo
        {
            add { Moved += value; }
            remove { Moved -= value; }
        }

        public event Action Changed
        {
            add { Moved += value; }
            remove { Moved -= value; }
        }

        public Vector3 Transform(Vector3 point)
        {
            foreach (AxisAngle turn in Drawables)
                point = turn.Apply(point);
            point = Rotation.Value.Apply(point) + Translation.Offset;
            foreach (Placement shift in Constraints)
                point = point + shift.Offset;
            return point;
        }

        public Vector3 ToGlobal(Vector3 point)
        {
            return Transform(point);
        }

        // The same mappings for the program's Point3D (X, Y, Z as they are).
        public Point3D Transform(Point3D point)
        {
            return ToPoint(Transform(ToVector(point)));
        }

        public Point3D ToGlobal(Point3D point)
        {
            return Transform(point);
        }

        public Point3D ToWorld(Point3D point)
        {
            return Transform(point);
        }

        /// <summary>
        /// Through CoordinateSource the first commit's ToCoordinateFrame takes a view's plane into
        /// this frame (for the sources' box outlines), as HeightLimitedSource does by wdlv.
        /// </summary>
        Point3D CoordinateSource.ToWorld(Point3D point) => wdlv(point);

        public Point3D ToPosition(Point3D point)
        {
            return Transform(point);
        }

        Point3D IRenderTarget.PositionOf(Point3D point) => ToPosition(point);

        public Point3D wdlw(Point3D point)
        {
            return Transform(point);
        }

        public Point3D wdlv(Point3D point)
        {
            return ToPoint(wdlv(ToVector(point)));
        }

        internal static Vector3 ToVector(Point3D point)
        {
            return new Vector3(point.X, point.Y, point.Z);
        }

        internal static Point3D ToPoint(Vector3 vector)
        {
            return new Point3D(vector.X, vector.Y, vector.Z);
        }

        public Vector3 ToWorld(Vector3 point)
        {
            return Transform(point);
        }

        public Vector3 wdlw(Vector3 point)
        {
            return Transform(point);
        }

        /// <summary>The inverse of Transform: a global point in this frame's coordinates.</summary>
        public Vector3 wdlv(Vector3 point)
        {
            foreach (Placement shift in Constraints)
                point = point - shift.Offset;
            point = Rotation.Value.xpck().Apply(point - Translation.Offset);
            for (int i = Drawables.Count - 1; i >= 0; i--)
                point = Drawables[i].xpck().Apply(point);
            return point;
        }

        /// <summary>Moves the frame by the placement's offset.</summary>
        public void Transform(Placement shift)
        {
            Translation.Offset = Translation.Offset + shift.Offset;
        }

        /// <summary>Turns the frame further by the rotation, after its own turn.</summary>
        public void crte(AxisAngle turn)
        {
            Rotation.Set(AxisAngle.xpck(turn, Rotation.Value));
        }

        /// <summary>Turns the frame further by the turn, after its own turn.</summary>
        public void crte(RenderCommand turn)
        {
            crte(new AxisAngle(turn.RotationAxis, turn.RotationAngle));
        }

        /// <summary>Moves the frame by the placement's offset.</summary>
        public void crte(Placement shift)
        {
            Transform(shift);
        }

        private void RaiseMoved()
        {
            EventHelper.Raise(Moved);
        }

        /// <summary>The shift of a DefaultSolver; Changed is raised when it is set.</summary>
        internal class SolverTranslation
        {
            private Vector3 offset;

            public Vector3 Offset
            {
                get { return offset; }
                set
                {
                    offset = value;
                    EventHelper.Raise(Changed);
                }
            }

            public Point3D reni { get => ToPoint(Offset); set => Offset = ToVector(value); }

            public Point3D Position { get => ToPoint(Offset); set => Offset = ToVector(value); }

            public Point3D Value { get => Position; set => Position = value; }

            public Point3D Origin => Position;

            public double X => offset.X;

            public double Y => offset.Y;

            public double Z => offset.Z;

            /// <summary>The shift's X, Y and Z, each set on its own.</summary>
            public double renf { get => offset.X; set => Offset = new Vector3(value, offset.Y, offset.Z); }

            public double reng { get => offset.Y; set => Offset = new Vector3(offset.X, value, offset.Z); }

            public double renh { get => offset.Z; set => Offset = new Vector3(offset.X, offset.Y, value); }

            public event Action Changed;

            public void Set(Placement placement)
            {
                Offset = placement.Offset;
            }

            public void CopyFrom(Placement placement)
            {
                Set(placement);
            }

            public void CopyFrom(SolverTranslation other)
            {
                Offset = other.Offset;
            }
        }

        /// <summary>The turn of a DefaultSolver; Changed is raised when it is set.</summary>
        internal class SolverRotation
        {
            private AxisAngle current = new AxisAngle();

            public AxisAngle Value => current;

            public Point3D Axis
            {
                get { return current.nbxb; }
                set { Set(new AxisAngle(value, current.nbxc)); }
            }

            /// <summary>In radians.</summary>
            public double Angle
            {
                get { return current.nbxc; }
                set { Set(new AxisAngle(current.nbxb, value)); }
            }

            public Point3D RotationAxis => Axis;

            public double RotationAngle => Angle;

            public Point3D nbxb => Axis;

            public double nbxc => Angle;

            public event Action Changed;

            public void Set(AxisAngle rotation)
            {
                current = new AxisAngle(rotation);
                EventHelper.Raise(Changed);
            }

            public void xpco(AxisAngle rotation)
            {
                Set(rotation);
            }

            public void CopyFrom(AxisAngle rotation)
            {
                Set(rotation);
            }

            /// <summary>Turns the frame to the given rotation (as Set).</summary>
            public void Apply(AxisAngle rotation)
            {
                Set(rotation);
            }

            public Vector3 Apply(Vector3 point)
            {
                return current.Apply(point);
            }

            public Point3D Apply(Point3D point)
            {
                return ToPoint(current.Apply(ToVector(point)));
            }

            public static implicit operator AxisAngle(SolverRotation rotation)
            {
                return new AxisAngle(rotation.current);
            }
        }

        /// <summary>A list of parts of the frame; Changed is raised when it changes.</summary>
        internal class PartList<T> : Collection<T>
        {
            public event Action Changed;

            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                EventHelper.Raise(Changed);
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                EventHelper.Raise(Changed);
            }

            protected override void SetItem(int index, T item)
            {
                base.SetItem(index, item);
                EventHelper.Raise(Changed);
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                EventHelper.Raise(Changed);
            }
        }
    }

    /// <summary>
    /// A placed frame's mapping to the global frame, its turn (Orientation, mtgm) and shift
    /// (Location), and its Moved event (also Changed).
    /// </summary>
    internal interface IScene
    {
        Vector3 ToGlobal(Vector3 point);

        Point3D ToGlobal(Point3D point);

        /// <summary>The same mapping as ToGlobal.</summary>
        Point3D Transform(Point3D point);

        DefaultSolver.SolverRotation Orientation { get; }

        DefaultSolver.SolverRotation mtgm { get; }

        DefaultSolver.SolverTranslation Location { get; }

        event Action Moved;

        event Action Changed;
    }

    /// <summary>
    /// A placed frame as the geometry helpers read it: its mapping to the world (wdlw, also
    /// ToWorld of a Vector3) and back (wdlv, also ToWorld of a Point3D), its turn (mtgm) and its
    /// change event (yogo).
    /// </summary>
    internal interface CoordinateSource
    {
        Vector3 wdlw(Vector3 point);

        Point3D wdlw(Point3D point);

        Vector3 ToWorld(Vector3 point);

        Point3D ToWorld(Point3D point);

        Point3D wdlv(Point3D point);

        DefaultSolver.SolverRotation mtgm { get; }

        event Action yogo;
    }

    /// <summary>
    /// A shift by an offset (metres).
    /// </summary>
    internal class Placement
    {
        public Placement(Vector3 offset)
        {
            Offset = offset;
        }

        public Placement(Point3D offset)
            : this(new Vector3(offset.X, offset.Y, offset.Z))
        {
        }

        public Vector3 Offset { get; }
    }
}
