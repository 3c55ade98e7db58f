using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// What the beam steering hands 023's splay fit (BeamCalculation): the array as a circuit, the
    /// target points, the range of boxes to splay, the selection strategy as the fit's mode,
    /// whether the array keeps its tilt, and the gap at which points form separate clusters.
    /// </summary>
    internal class BeamCalculationInput : FitArguments
    {
        public BeamCalculationInput(ISystemView system, List<Point3D> points, int startIndex, int endIndex, gteu strategy, bool keepTilt, double distance)
            : base(new SystemPath(system), points.Select(SystemPath.ToVector), startIndex, endIndex, ToSolverMode(strategy), keepTilt, distance)
        {
        }

        /// <summary>The strategies in the order of the fit's modes.</summary>
        private static SolverMode ToSolverMode(gteu strategy)
        {
            switch (strategy)
            {
                case gteu.Matching:
                    return SolverMode.Nearest;
                case gteu.CrosstalkUnequal:
                    return SolverMode.Approximate;
                default:
                    return SolverMode.Optimized;
            }
        }
    }

    /// <summary>
    /// A splayable array (ISystemView) as 023's circuit: a segment for each first box, the array's
    /// placement as the circuit's transform; an offset turns the array about its rotation axis,
    /// and Finish refreshes it.
    /// </summary>
    internal class SystemPath : global::IPath
    {
        private readonly ISystemView system;

        public SystemPath(ISystemView system)
        {
            this.system = system;
        }

        public IList<PathSegment> Segments
        {
            get { return system.Boxes.Select(box => (PathSegment)new BoxSegment(box)).ToList(); }
        }

        /// <summary>
        /// The array's placement in the fit's frame (x forward, z up, a positive turn about y
        /// tilting down, as the splay angles do), as the system's placement turns it.
        /// </summary>
        public AffineTransform Transform
        {
            get
            {
                DefaultSolver placement = system.Transform;
                Tuple<double, double, double> angles = AngleMath.fmeg(placement.Rotation.Value);
                RotationAboutPoint pitchAndRoll = RotationAboutPoint.xpck(new RotationAboutPoint(new Vector3(0, 1, 0), angles.Item2),
                    new RotationAboutPoint(new Vector3(1, 0, 0), angles.Item3));
                return new AffineTransform(RotationAboutPoint.xpck(new RotationAboutPoint(new Vector3(0, 0, 1), angles.Item1), pitchAndRoll), new ScaleStep(placement.Translation.Offset));
            }
        }

        /// <summary>The axis the fit tilts the array about, in its frame: the lateral one.</summary>
        public Vector3 Origin
        {
            get { return new Vector3(0, 1, 0); }
        }

        /// <summary>The array belongs to no context the fit would hand on.</summary>
        public IContext Context
        {
            get { return null; }
        }

        /// <summary>
        /// Tilts the array down by the fit's angle: the system's Rotate turns about Start x End (its
        /// -y, PathCollection), which raises the aim for a positive angle, so it takes the angle reversed.
        /// </summary>
        public void AddOffset(double value)
        {
            system.Rotate(-value);
        }

        public void Finish()
        {
            system.RefreshSystem();
        }

        /// <summary>Component by component, as the system's points are taken from the plugin.</summary>
        internal static Vector3 ToVector(Point3D point)
        {
            return new Vector3(point.X, point.Y, point.Z);
        }

        /// <summary>
        /// A box as a peg: its acoustic axis (StartPoint), acoustic centre (CenterPoint) and
        /// rotation axis (EndPoint), placed by its position and turned by its orientation, both
        /// from the box before it; its allowed angles are the candidates. A box that makes no sound
        /// is closed.
        /// </summary>
        private class BoxSegment : PathSegment
        {
            private readonly IBoxView box;

            public BoxSegment(IBoxView box)
            {
                this.box = box;
            }

            public bool IsClosed => !box.HasSource;

            public Vector3 StartPoint => ToVector(box.AcousticAxis);

            public Vector3 CenterPoint => ToVector(box.AcousticCenter);

            public Vector3 EndPoint => ToVector(box.RotationAxis);

            public TranslationStep Translation => new TranslationStep(box.Position.Placement.Offset);

            public RotationStep Rotation => new RotationStep(box.Orientation.Rotation);

            public IList<double> Candidates => box.AllowedRotationAngles;

            public int CandidateIndex
            {
                get { return box.RotationIndex; }
                set { box.RotationIndex = value; }
            }

            public PathSegment Next => box.Next == null ? null : new BoxSegment(box.Next);

            public string Label => box.Label;
        }
    }
}
