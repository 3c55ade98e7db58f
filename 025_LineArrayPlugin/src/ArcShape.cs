/*
 * Models an audience zone shaped as a circular sector: a centre point, a radius (shown as Depth),
 * an orientation for the sector's bisecting axis and a sweep angle centred on that axis. Start,
 * end and tip points are derived on demand from those four values, so moving any derived point
 * translates the centre rather than reshaping the arc. Four drag handles (base point, start, end,
 * tip) all route through OnHandleDragged, which records drag-start values on the first event and
 * edits the shape; ApplyEdit, wired to each handle's DragEnded, replays the final position and
 * then clears that drag state. The same geometry also yields a closed outline for drawing, chords
 * cut by a line, per-element 3D triangle loops and saved settings.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using BRASATRA.Focus.Model;

    /// <summary>
    /// Sector-shaped zone. Edge points use cos/sin of orientation ∓ half the sweep, so the start
    /// edge is always the clockwise-lower side of the axis in the shape's own angle convention.
    /// </summary>
    internal class ArcShape : AudienceZoneBase
    {
        /// <summary>
        /// Sits at the tip of the axis; dragging it changes the radius and, for an Annulus, may
        /// also change Thickness.
        /// </summary>
        private readonly DragHandle radiusHandle;
        private Angle2 sweepAngle;
        /// <summary>
        /// The five drag-start values use NaN or an empty Angle2 to mean "no drag in progress".
        /// OnHandleDragged fills each one on the first event of a drag, and ApplyEdit resets them.
        /// </summary>
        private double dragStartX;
        private double dragStartY;
        private Angle2 dragStartSweep;
        private Angle2 dragStartOrientation;
        private double dragStartRadius;
        private DragHandle endHandle;
        private DragHandle startHandle;
        /// <summary>
        /// Layout snapshot taken on the first handle event of a drag; a non-null value means it has
        /// already been captured, and ApplyEdit clears it.
        /// </summary>
        protected object dragState;

        /// <summary>
        /// The largest sweep an arc can have (just short of a full turn, which would close it).
        /// </summary>
        protected const double MaxSweep = 355.0;

        /// <summary>
        /// The arc's centre is the zone's stored position (X, Y).
        /// </summary>
        public double CenterX
        {
            get { return X; }
            set { X = value; }
        }

        public double CenterY
        {
            get { return Y; }
            set { Y = value; }
        }

        public PointF Center
        {
            get { return new PointF((float)CenterX, (float)CenterY); }
        }
        internal DragHandle RadiusHandle
        {
            get
            {
                return radiusHandle;
            }
        }
        /// <summary>
        /// The NaN and empty-angle sentinels must be in place before any handle fires, because
        /// OnHandleDragged only records start values while they still hold. Every handle gets the
        /// same pair of handlers and is told apart by the sender argument.
        /// </summary>
        public ArcShape()
        {
            DragStartX = Double.NaN;
            DragStartY = Double.NaN;
            DragStartSweep = new Angle2(true);
            DragStartOrientation = new Angle2();
            DragStartRadius = Double.NaN;
            InitializeDefaults();
            // Owner2 is the move handle; UpdateHandleAnchor places it at BaseX/BaseY, the midpoint
            // of the centre-to-tip axis.
            Owner2 = new DragHandle(0.0, 0.0, DisplayMode.Position, this, false);
            Owner2.DragEnded += ApplyEdit;
            Owner2.Dragging += OnHandleDragged;
            EndHandle = new DragHandle(0.0, 0.0, DisplayMode.Handle, this, false);
            EndHandle.DragEnded += ApplyEdit;
            EndHandle.Dragging += OnHandleDragged;
            radiusHandle = new DragHandle(DisplayMode.Handle, this, false);
            radiusHandle.DragEnded += ApplyEdit;
            radiusHandle.Dragging += OnHandleDragged;
            StartHandle = new DragHandle(DisplayMode.Handle, this, false);
            StartHandle.DragEnded += ApplyEdit;
            StartHandle.Dragging += OnHandleDragged;
        }
        /// <summary>
        /// Orientation and Radius are assigned before BaseX/BaseY because the BaseX/BaseY setters
        /// subtract Radius/2 along Orientation to find the centre. The centerX/centerY arguments
        /// therefore name the axis midpoint, not the centre. GetChildren then builds the handles
        /// and places them on the finished geometry.
        /// </summary>
        public ArcShape(double centerX, double centerY, double depth, Angle2 orientation, Angle2 sweepAngle) : this()
        {
            Orientation = orientation;
            SweepAngle = sweepAngle;
            Radius = depth;
            BaseX = centerX;
            BaseY = centerY;
            GetChildren();
        }
        public override double Radius
        {
            get
            {
                return base.Radius;
            }
            set
            {
                // Radius is clamped to at least 0.5, so zero or negative input becomes 0.5.
                base.Radius = Math.Max(0.5, value);
            }
        }
        /// <summary>
        /// The setter clamps to [5, MaxSweep] degrees: 2 becomes 5 and 400 becomes 355. The getter
        /// caps the stored angle at MaxSweep again before returning it, but does not re-apply the
        /// 5° floor.
        /// </summary>
        public virtual Angle2 SweepAngle
        {
            get
            {
                if (sweepAngle.Degrees > MaxSweep)
                {
                    sweepAngle.Degrees = MaxSweep;
                }
                return sweepAngle;
            }
            set
            {
                value.Normalized = true;
                sweepAngle = new Angle2(Math.Max(Math.Min(MaxSweep, value.Degrees), 5.0));
                sweepAngle.Normalized = true;
            }
        }
        /// <summary>
        /// Midpoint of the axis from centre to tip. With centre (0,0), radius 50 and orientation 0,
        /// BaseX is 25; setting BaseX to 100 moves CenterX to 75.
        /// </summary>
        protected override double BaseX
        {
            get
            {
                return CenterX + Radius / 2.0 * Orientation.Cos;
            }
            set
            {
                CenterX = value - Radius / 2.0 * Orientation.Cos;
            }
        }
        protected override double BaseY
        {
            get
            {
                return CenterY + Radius / 2.0 * Orientation.Sin;
            }
            set
            {
                CenterY = value - Radius / 2.0 * Orientation.Sin;
            }
        }
        /// <summary>
        /// Point on the circle at orientation minus half the sweep. With centre (0,0), radius 50,
        /// orientation 90° and sweep 60°, this is the point at 60°, about (25, 43.3); EndX/EndY
        /// give (-25, 43.3) at 120° and the tip is (0, 50).
        /// </summary>
        public virtual double StartX
        {
            get
            {
                return CenterX + Radius * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2.0);
            }
            // Setting a derived coordinate moves the centre by the difference and leaves radius,
            // orientation and sweep unchanged; the same holds for the End and Tip setters.
            set
            {
                double diff = value - StartX;
                CenterX = (CenterX + diff);
            }
        }
        public virtual double StartY
        {
            get
            {
                return CenterY + Radius * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2.0);
            }
            set
            {
                double diff = value - StartY;
                CenterY = (CenterY + diff);
            }
        }
        public virtual double EndX
        {
            get
            {
                return CenterX + Radius * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2.0);
            }
            set
            {
                double diff = value - EndX;
                CenterX = (CenterX + diff);
            }
        }
        public virtual double EndY
        {
            get
            {
                return CenterY + Radius * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2.0);
            }
            set
            {
                double diff = value - EndY;
                CenterY = (CenterY + diff);
            }
        }
        public virtual double TipX
        {
            get
            {
                return CenterX + Radius * Orientation.Cos;
            }
            set
            {
                double diff = value - TipX;
                CenterX = (CenterX + diff);
            }
        }
        public virtual double TipY
        {
            get
            {
                return CenterY + Radius * Orientation.Sin;
            }
            set
            {
                double diff = value - TipY;
                CenterY = (CenterY + diff);
            }
        }
        public PointF StartPoint
        {
            get
            {
                return new PointF(((float)(StartX)), ((float)(StartY)));
            }
            set
            {
                StartX = value.X;
                StartY = value.Y;
            }
        }
        public PointF EndPoint
        {
            get
            {
                return new PointF(((float)(EndX)), ((float)(EndY)));
            }
            set
            {
                EndX = value.X;
                EndY = value.Y;
            }
        }
        public PointF TipPoint
        {
            get
            {
                return new PointF(((float)(TipX)), ((float)(TipY)));
            }
            set
            {
                TipX = value.X;
                TipY = value.Y;
            }
        }
        /// <summary>
        /// The base class's generic position and size properties map onto the centre (Left, Top,
        /// Distance, Spread, Weight, Length) and onto the start and end points (Tilt, Offset,
        /// Scale, Opacity). GetPath reads Tilt and Offset as the start point.
        /// </summary>
        public override double Left
        {
            get
            {
                return CenterX;
            }
            set
            {
                CenterX = value;
            }
        }
        public override double Top
        {
            get
            {
                return CenterY;
            }
            set
            {
                CenterY = value;
            }
        }
        public override double Distance
        {
            get
            {
                return CenterX;
            }
            set
            {
                CenterX = value;
            }
        }
        public override double Spread
        {
            get
            {
                return CenterY;
            }
            set
            {
                CenterY = value;
            }
        }
        public override double Weight
        {
            get
            {
                return CenterX;
            }
            set
            {
                CenterX = value;
            }
        }
        public override double Length
        {
            get
            {
                return CenterY;
            }
            set
            {
                CenterY = value;
            }
        }
        public override double Tilt
        {
            get
            {
                return StartX;
            }
            set
            {
                StartX = value;
            }
        }
        public override double Offset
        {
            get
            {
                return StartY;
            }
            set
            {
                StartY = value;
            }
        }
        public override double Scale
        {
            get
            {
                return EndX;
            }
            set
            {
                EndX = value;
            }
        }
        public override double Opacity
        {
            get
            {
                return EndY;
            }
            set
            {
                EndY = value;
            }
        }
        /// <summary>
        /// Absolute position is the tip point; the setter translates the whole arc so that the tip
        /// lands on the new value.
        /// </summary>
        public override double AbsoluteX
        {
            get
            {
                return CenterX + Radius * Orientation.Cos;
            }
            protected set
            {
                double diff = value - AbsoluteX;
                CenterX = (CenterX + diff);
            }
        }
        public override double AbsoluteY
        {
            get
            {
                return CenterY + Radius * Orientation.Sin;
            }
            protected set
            {
                double diff = value - AbsoluteY;
                CenterY = (CenterY + diff);
            }
        }
        /// <summary>
        /// The two radial edges and the axis, as segments from the centre. Drag and the handle code
        /// pass them to PointSnapper.
        /// </summary>
        public virtual Segment InnerStart
        {
            get
            {
                return new Segment(Center, StartPoint);
            }
        }
        public virtual Segment InnerEnd
        {
            get
            {
                return new Segment(Center, EndPoint);
            }
        }
        public virtual Segment TipSegment
        {
            get
            {
                return new Segment(Center, TipPoint);
            }
        }
        /// <summary>
        /// Snap candidates for the move handle: centre, start point and end point.
        /// </summary>
        public virtual PointF[] CornerPoints
        {
            get
            {
                return new PointF[] { Center, StartPoint, EndPoint };
            }
        }
        protected override Segment[] AxisSettings
        {
            get
            {
                return new Segment[] { InnerStart, InnerEnd, TipSegment };
            }
        }
        /// <summary>
        /// Radial offset used by CollectMarkers. Here it is always 0 and the setter discards the
        /// value; the radius-handle branch of OnHandleDragged writes it only when the object is an
        /// Annulus.
        /// </summary>
        public virtual double Thickness
        {
            get
            {
                return 0.0;
            }
            set
            {
            }
        }
        protected double DragStartX
        {
            get
            {
                return dragStartX;
            }
            set
            {
                dragStartX = value;
            }
        }
        protected double DragStartY
        {
            get
            {
                return dragStartY;
            }
            set
            {
                dragStartY = value;
            }
        }
        protected Angle2 DragStartSweep
        {
            get
            {
                return dragStartSweep;
            }
            set
            {
                dragStartSweep = value;
            }
        }
        protected Angle2 DragStartOrientation
        {
            get
            {
                return dragStartOrientation;
            }
            set
            {
                dragStartOrientation = value;
            }
        }
        protected double DragStartRadius
        {
            get
            {
                return dragStartRadius;
            }
            set
            {
                dragStartRadius = value;
            }
        }
        internal DragHandle EndHandle
        {
            get
            {
                return endHandle;
            }
            private set
            {
                endHandle = value;
            }
        }
        internal DragHandle StartHandle
        {
            get
            {
                return startHandle;
            }
            private set
            {
                startHandle = value;
            }
        }
        /// <summary>
        /// Builds the element's surface as triangles in a local frame centred on the arc, with the
        /// axis along +x. The sweep is split into slices no wider than π/200 rad (0.9°): a 90°
        /// sweep gives ceil((π/2)/(π/200)) = 100 slices of 0.9°. The angles run from −sweep/2 to
        /// +sweep/2.
        /// </summary>
        public override ICollection<EdgeLoop> CollectMarkers(IElement2 element)
        {
            double offset = Thickness;
            List<Point2D> profile = new List<Point2D>();
            // Two profile points give a radial distance (index 0) and a height (index 1). The
            // second one takes its radial value from element.Rotation and its height from
            // element.Scale.
            profile.Add(new Point2D(offset + element.X, element.Y));
            profile.Add(new Point2D(offset + element.Rotation, element.Scale));
            // Despite its name, half_sa holds the full sweep in radians; the loop halves it when
            // building the angles.
            double half_sa = SweepAngle.Radians;
            int nr_slices = ((int)(Math.Ceiling((half_sa / (Math.PI / 200.0)))));
            double da = half_sa / nr_slices;
            List<EdgeLoop> loops = new List<EdgeLoop>(nr_slices);
            for (int slice_i = 0; slice_i < nr_slices; ++slice_i)
            {
                List<double> sweep_angles = new List<double>();
                sweep_angles.Add((-(half_sa) / 2 + (slice_i * da)));
                sweep_angles.Add((-(half_sa) / 2 + ((slice_i + 1) * da)));
                // The query produces four corners in the order (p0,a0), (p0,a1), (p1,a0), (p1,a1).
                // Skip(1).Take(3) and Take(3) then form the two triangles of one quad strip
                // between the profiles.
                IEnumerable<Point3D> corners = from p in profile
                                               from angle in sweep_angles
                                               let x = p[0] * Math.Cos(angle) - offset
                                               let y = p[0] * Math.Sin(angle)
                                               select new Point3D(x, y, p[1]);

                loops.Add(new EdgeLoop(corners.Skip(1).Take(3)));
                // The second triangle is added only when the first profile's radius is positive.
                // At zero radius its first two corners fall on the same point, so the triangle
                // would have no area.
                if (profile[0][0] > 0)
                {
                    loops.Add(new EdgeLoop(corners.Take(3)));
                }
            }
            return loops;
        }
        public override string ZoneTypeName()
        {
            return "Arc";
        }
        /// <summary>
        /// The clone is built from BaseX/BaseY because the constructor treats its first two
        /// arguments as the axis midpoint, so the clone gets the same centre. Orientation and sweep
        /// are cloned, and the clone is registered with the layout.
        /// </summary>
        public override object Clone()
        {
            ArcShape clone = new ArcShape(BaseX, BaseY, Radius, Orientation.Clone(), SweepAngle.Clone());
            Layout.AddClone(clone);
            return clone;
        }
        /// <summary>
        /// Returns three parallel groups (values, display labels, units) that share the same keys.
        /// Depth is the radius, and X/Y are the centre rather than the axis midpoint.
        /// </summary>
        public ProjectDocument GetProperties()
        {
            ProjectDocument properties = new ProjectDocument();
            string group = "Properties";
            properties.SetValue(group + ".Depth", Radius);
            properties.SetValue(group + ".SweepAngle", SweepAngle.Degrees);
            properties.SetValue(group + ".Orientation", Orientation.Degrees);
            properties.SetValue(group + ".X", CenterX);
            properties.SetValue(group + ".Y", CenterY);
            properties.SetValue(group + ".Label", Label);
            group = "Labels";
            properties.SetValue(group + ".Depth", "Depth");
            properties.SetValue(group + ".SweepAngle", "SweepAngle");
            properties.SetValue(group + ".Orientation", "Orientation");
            properties.SetValue(group + ".X", "X");
            properties.SetValue(group + ".Y", "Y");
            properties.SetValue(group + ".Label", "Label");
            group = "Units";
            properties.SetValue(group + ".Depth", "m");
            properties.SetValue(group + ".SweepAngle", "degree");
            properties.SetValue(group + ".Orientation", "degree");
            properties.SetValue(group + ".X", "m");
            properties.SetValue(group + ".Y", "m");
            properties.SetValue(group + ".Label", "");
            return properties;
        }
        /// <summary>
        /// Handles must exist before UpdateHandleAnchor positions them, so creation comes first.
        /// </summary>
        public override List<DragHandle> GetChildren()
        {
            List<DragHandle> handles = CreateHandles();
            UpdateHandleAnchor();
            return handles;
        }
        /// <summary>
        /// Draws a pie-slice outline: a line from the centre to the start point, then the arc from
        /// the start angle through the sweep. GraphicsPath joins the line's end to the arc's start,
        /// and CloseFigure adds the edge from the end point back to the centre.
        /// </summary>
        public override GraphicsPath GetPath()
        {
            GraphicsPath shapeGP = new GraphicsPath();
            shapeGP.AddLine(Center, new PointF(((float)(Tilt)), ((float)(Offset))));
            shapeGP.AddArc(
                    ((float)(CenterX - base.Radius)),
                    ((float)(CenterY - base.Radius)),
                        2.0f * ((float)(base.Radius)),
                        2.0f * ((float)(base.Radius)),
                        ((float)(Orientation.Degrees)) - ((float)(sweepAngle.Degrees)) / 2.0f,
                        ((float)(sweepAngle.Degrees)));
            shapeGP.CloseFigure();
            return shapeGP;
        }
        /// <summary>
        /// Returns one GraphicsPath per piece of the given line that lies inside the sector,
        /// expressed in the line's projected coordinates. If the line misses the sector, the result
        /// is an empty list.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double lineX, double lineY, Angle2 lineAngle)
        {
            List<PointF> plane_intersection_points = GeometryMath.LineCircleIntersections(lineX, lineY, lineAngle, CenterX, CenterY, Radius, new Angle2(Orientation.Degrees - SweepAngle.Degrees / 2), SweepAngle);
            // The two radial edges are tested separately. GeometryMath.SegmentLineIntersection
            // signals a miss with a NaN coordinate.
            PointF startHit = GeometryMath.SegmentLineIntersection(lineX, lineY, lineAngle, CenterX, CenterY, StartX, StartY);
            if (!(float.IsNaN(startHit.X) || float.IsNaN(startHit.Y)))
            {
                plane_intersection_points.Add(startHit);
            }
            PointF endHit = GeometryMath.SegmentLineIntersection(lineX, lineY, lineAngle, CenterX, CenterY, EndX, EndY);
            if (!(float.IsNaN(endHit.X) || float.IsNaN(endHit.Y)))
            {
                // Both edges meet at the centre, so a line through the centre hits both at the
                // same point. The end hit is skipped when it matches the start hit within 0.001 in
                // x and y, so that point is not counted twice.
                if (plane_intersection_points.Count == 0 || float.IsNaN(startHit.X) || float.IsNaN(startHit.Y) || Math.Abs(startHit.X - endHit.X) > 0.001 || Math.Abs(startHit.Y - endHit.Y) > 0.001)
                {
                    plane_intersection_points.Add(endHit);
                }
            }
            List<GraphicsPath> paths = new List<GraphicsPath>();
            if (plane_intersection_points.Count == 0)
            {
                return paths;
            }
            // An odd count, for example a line that only touches the outline, is padded by
            // repeating the last point, so each hit pairs up into a zero-length segment instead of
            // leaving one unpaired.
            if (plane_intersection_points.Count % 2 > 0)
            {
                plane_intersection_points.Add(plane_intersection_points[plane_intersection_points.Count - 1]);
            }

            // After sorting with GeometryMath.ComparePoints, points are taken two at a time as the
            // ends of each inside stretch. The loop relies on the even count guaranteed above.
            plane_intersection_points.Sort(GeometryMath.ComparePoints);
            for (int i = 0; i < plane_intersection_points.Count; i += 2)
            {
                GraphicsPath path = new GraphicsPath();
                PointF point1Tr = GeometryMath.ProjectPoint(plane_intersection_points[i].X, plane_intersection_points[i].Y, 0.0, lineX, lineY, lineAngle);
                PointF point2Tr = GeometryMath.ProjectPoint(plane_intersection_points[i + 1].X, plane_intersection_points[i + 1].Y, 0.0, lineX, lineY, lineAngle);
                path.AddLine(point1Tr.X, point1Tr.Y, point2Tr.X, point2Tr.Y);
                paths.Add(path);
            }
            return paths;
        }
        /// <summary>
        /// The radius is written to base.Radius directly, so the 0.5 minimum in this class's Radius
        /// setter is not applied here. The sweep goes through SweepAngle and is clamped to [5,
        /// 355]. The current values are passed as the second argument to GetValue.
        /// </summary>
        protected override void ReadSpecificSettings(DataStore store, string prefix)
        {
            base.Radius = store.GetValue(prefix + ".Radius", Radius);
            SweepAngle = new Angle2(store.GetValue(prefix + ".SweepAngle", SweepAngle.Degrees));
        }
        /// <summary>
        /// Writes the same Radius and SweepAngle keys that ReadSpecificSettings reads, after the
        /// base class's own values.
        /// </summary>
        public override void Unassign(DataStore store, string prefix)
        {
            base.Unassign(store, prefix);
            store.SetValue(prefix + ".Radius", Radius);
            store.SetValue(prefix + ".SweepAngle", SweepAngle.Degrees);
        }
        /// <summary>
        /// The base defaults are set first, then sweep and radius are overridden; the radius of 50
        /// passes through the 0.5 clamp.
        /// </summary>
        protected override void InitializeDefaults()
        {
            base.InitializeDefaults();
            SweepAngle = Angle2.Default;
            Radius = 50;
        }
        /// <summary>
        /// Places the arc from a mouse drag: the press point becomes the centre and the drag vector
        /// sets Size and the axis direction. Dragging from (0,0) to (30,40) gives Size 50 and an
        /// orientation of atan2(40,30) ≈ 53.13°. The snapper's angle offset and radius correction
        /// are then added.
        /// </summary>
        public override void Drag(PointF start, PointF end, PointSnapper snapper, bool snap)
        {
            Left = start.X;
            Top = start.Y;
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            Size = Math.Sqrt((dx * dx) + (dy * dy));
            Orientation = new Angle2(dy, dx);
            Orientation.Add(PointSnapper.GetOffset(snapper, AxisSettings, SizeMode.None));
            Radius = Radius + PointSnapper.Snap(snapper, new Segment[] { InnerStart, InnerEnd, TipSegment }, true, SizeMode.None);
        }
        /// <summary>
        /// Each Measure method returns one coordinate of a point at a given distance from the
        /// centre. The distance is element.X or element.Rotation, and the direction is the start
        /// edge (orientation − sweep/2), the end edge (orientation + sweep/2) or the axis.
        /// </summary>
        public override double MeasureLeft(IElement2 element)
        {
            return CenterX + (element.X * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2.0));
        }
        public override double MeasureTop(IElement2 element)
        {
            return CenterY + (element.X * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2.0));
        }
        public override double MeasureRight(IElement2 element)
        {
            return CenterX + (element.X * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2.0));
        }
        public override double MeasureBottom(IElement2 element)
        {
            return CenterY + (element.X * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2.0));
        }
        /// <summary>
        /// Same as MeasureLeft/MeasureTop and MeasureRight/MeasureBottom, but using
        /// element.Rotation as the distance along the start and end edges.
        /// </summary>
        public override double MeasureWidth(IElement2 element)
        {
            return CenterX + (element.Rotation * Math.Cos(Orientation.Radians - SweepAngle.Radians / 2.0));
        }
        public override double MeasureHeight(IElement2 element)
        {
            return CenterY + (element.Rotation * Math.Sin(Orientation.Radians - SweepAngle.Radians / 2.0));
        }
        public override double MeasureArea(IElement2 element)
        {
            return CenterX + (element.Rotation * Math.Cos(Orientation.Radians + SweepAngle.Radians / 2.0));
        }
        public override double MeasureDistance(IElement2 element)
        {
            return CenterY + (element.Rotation * Math.Sin(Orientation.Radians + SweepAngle.Radians / 2.0));
        }
        /// <summary>
        /// Axis direction: element.X for MeasureAngle/MeasureWeight, and element.Rotation for
        /// MeasureRatio/MeasureMinimum.
        /// </summary>
        public override double MeasureAngle(IElement2 element)
        {
            return CenterX + (element.X * Orientation.Cos);
        }
        public override double MeasureWeight(IElement2 element)
        {
            return CenterY + (element.X * Orientation.Sin);
        }
        public override double MeasureRatio(IElement2 element)
        {
            return CenterX + (element.Rotation * Orientation.Cos);
        }
        public override double MeasureMinimum(IElement2 element)
        {
            return CenterY + (element.Rotation * Orientation.Sin);
        }
        /// <summary>
        /// Must run after any geometry change so that the handles sit on the current shape. The
        /// start and end handles point ±90° off their edges, along the tangent: with orientation
        /// 90° and sweep 60°, the start handle faces 0° and the end handle faces 180°. The radius
        /// handle faces along the axis.
        /// </summary>
        protected override void UpdateHandleAnchor()
        {
            base.UpdateHandleAnchor();
            Owner2.X = BaseX;
            Owner2.Y = BaseY;
            Owner2.isActive = false;
            StartHandle.X = StartX;
            StartHandle.Y = StartY;
            StartHandle.isResizing = true;
            StartHandle.Orientation.Degrees = Orientation.Degrees - (SweepAngle.Degrees / 2) - 90;
            EndHandle.X = EndX;
            EndHandle.Y = EndY;
            EndHandle.isResizing = true;
            EndHandle.Orientation.Degrees = Orientation.Degrees + (SweepAngle.Degrees / 2) + 90;
            radiusHandle.X = TipX;
            radiusHandle.Y = TipY;
            radiusHandle.isResizing = true;
            radiusHandle.Orientation.Degrees = Orientation.Degrees;
        }
        /// <summary>
        /// changeKind is 0 on the finished stage and ChangeInProgress otherwise, so listeners can
        /// tell live updates from the final one. A null sender is ignored completely.
        /// </summary>
        protected override void OnHandleDragged(object sender, double x, double y, bool snap, PointSnapper snapper, ProjectChangedStage stage)
        {
            AudienceZoneChangedTypes changeKind = stage == ProjectChangedStage.FinishedDragging ? 0 : AudienceZoneChangedTypes.ChangeInProgress;
            if (sender != null)
            {
                // The first event of a drag captures the layout state and the starting centre,
                // sweep, orientation and radius. Later events keep these values until ApplyEdit
                // clears them.
                if (dragState == null)
                {
                    dragState = Layout.CaptureState(this);
                }
                if (Double.IsNaN(DragStartX))
                {
                    DragStartX = CenterX;
                }
                if (Double.IsNaN(DragStartY))
                {
                    DragStartY = CenterY;
                }
                if (DragStartSweep.IsEmpty)
                {
                    DragStartSweep = SweepAngle.Clone();
                }
                if (DragStartOrientation.IsEmpty)
                {
                    DragStartOrientation = Orientation.Clone();
                }
                if (Double.IsNaN(DragStartRadius))
                {
                    DragStartRadius = Radius;
                }
                // Moving the base point: the pointer sets the axis midpoint, which moves the
                // centre, and then the point is snapped to the corner points and edges.
                if (sender == Owner2)
                {
                    BaseX = x;
                    BaseY = y;
                    BasePoint = PointSnapper.Snap(BasePoint, snapper, CornerPoints, AxisSettings, SizeMode.None);
                    if (snap)
                    {
                        // With snap held, the displacement from the drag start is limited to
                        // horizontal, vertical or 45° moves. The angle is rounded to a multiple of
                        // 45°. An odd multiple sets both offsets to the larger magnitude: (10,8)
                        // is about 38.7°, rounds to 1 and becomes (10,10). An even multiple zeroes
                        // the smaller axis: (10,3) rounds to 0 and becomes (10,0).
                        if (Math.Round(Math.Atan2(CenterY - DragStartY, CenterX - DragStartX) / (Math.PI / 4)) % 2 != 0)
                        {
                            CenterY = (DragStartY + (Math.Sign(CenterY - DragStartY) * Math.Max(Math.Abs(CenterY - DragStartY), Math.Abs(CenterX - DragStartX))));
                            CenterX = (DragStartX + (Math.Sign(CenterX - DragStartX) * Math.Max(Math.Abs(CenterY - DragStartY), Math.Abs(CenterX - DragStartX))));
                        }
                        else
                        {
                            if (Math.Abs(CenterX - DragStartX) > Math.Abs(CenterY - DragStartY))
                            {
                                CenterY = DragStartY;
                            }
                            else
                            {
                                CenterX = DragStartX;
                            }
                        }
                    }
                    RaiseZoneChanged(Owner2.GetTarget(), AudienceZoneChangedTypes.Position | changeKind, stage);
                    return;
                }
                if (sender == EndHandle)
                {
                    // The pointer's angle is measured around the centre; with snap held, it is
                    // rounded to the nearest 15°.
                    Angle2 pointer = new Angle2(y - CenterY, x - CenterX);
                    if (snap)
                    {
                        pointer.Degrees = Math.Round(pointer.Degrees / 15.0) * 15;
                    }
                    // sweepChange is how far the pointer is beyond the current end edge. This
                    // amount is added to the sweep, and the orientation is lowered by half of it,
                    // which keeps the start edge fixed. Example: orientation 90°, sweep 60° and
                    // the pointer at 150° give a change of 30°, a sweep of 90° and an orientation
                    // of 105°. The start stays at 60° and the end moves to 150°.
                    Angle2 sweepChange = new Angle2(pointer.Degrees - Orientation.Degrees - (SweepAngle.Degrees / 2), true);
                    Angle2 previousSweep = SweepAngle.Clone();
                    SweepAngle.Add(sweepChange);
                    Angle2 orientation = Orientation;
                    orientation.Degrees = orientation.Degrees - ((previousSweep.Degrees - SweepAngle.Degrees) / 2);
                    previousSweep.Degrees = SweepAngle.Degrees;
                    // The snapper's angle correction for the end edge is applied only when grid
                    // snapping is off, so the two kinds of snapping do not stack.
                    if (!snap)
                    {
                        SweepAngle.Add(PointSnapper.GetOffset(snapper, new Segment[] { InnerEnd }, SizeMode.None));
                    }
                    Angle2 snappedOrientation = Orientation;
                    snappedOrientation.Degrees = snappedOrientation.Degrees - ((previousSweep.Degrees - SweepAngle.Degrees) / 2);
                    RaiseZoneChanged(EndHandle.GetTarget(), AudienceZoneChangedTypes.Size | changeKind, stage);
                    NotifyChanged(ZoneChangeFlags.ProfileChanged);
                    return;
                }
                if (sender == StartHandle)
                {
                    Angle2 pointer = new Angle2(y - CenterY, x - CenterX);
                    if (snap)
                    {
                        pointer.Degrees = Math.Round(pointer.Degrees / 15.0) * 15;
                    }
                    // This mirrors the end handle: sweepChange is the pointer's angle past the
                    // start edge and is subtracted from the sweep, and the orientation is raised
                    // by half the sweep change so that the end edge stays fixed. Example:
                    // orientation 90°, sweep 60° and the pointer at 40° give a change of −20°, a
                    // sweep of 80° and an orientation of 80°. The end stays at 120°.
                    Angle2 sweepChange = new Angle2((pointer.Degrees - Orientation.Degrees) + (SweepAngle.Degrees / 2));
                    Angle2 previousSweep = SweepAngle.Clone();
                    SweepAngle.Subtract(sweepChange);
                    Angle2 orientation = Orientation;
                    orientation.Degrees = orientation.Degrees + ((previousSweep.Degrees - SweepAngle.Degrees) / 2);
                    previousSweep.Degrees = SweepAngle.Degrees;
                    if (!snap)
                    {
                        SweepAngle.Subtract(PointSnapper.GetOffset(snapper, new Segment[] { InnerStart }, SizeMode.None));
                    }
                    Angle2 snappedOrientation = Orientation;
                    snappedOrientation.Degrees = snappedOrientation.Degrees + ((previousSweep.Degrees - SweepAngle.Degrees) / 2);
                    RaiseZoneChanged(StartHandle.GetTarget(), AudienceZoneChangedTypes.Size | changeKind, stage);
                    NotifyChanged(ZoneChangeFlags.ProfileChanged);
                    return;
                }
                if (sender == radiusHandle)
                {
                    // The new radius is the pointer's distance from the centre, then adjusted by
                    // the snapper's correction along the edges and axis.
                    Radius = Math.Sqrt(((x - CenterX) * (x - CenterX)) + ((y - CenterY) * (y - CenterY)));
                    Radius = Radius + PointSnapper.Snap(snapper, new Segment[] { InnerStart, InnerEnd, TipSegment }, true, SizeMode.None);
                    // For an Annulus, the starting thickness is recorded once per drag. With snap
                    // held, the thickness grows by the amount the radius shrank: starting at
                    // radius 50 and thickness 10, dragging to radius 40 gives thickness 20.
                    // Otherwise the starting thickness is restored.
                    if (this is Annulus)
                    {
                        if (Double.IsNaN(((Annulus) this).DragStartThickness))
                        {
                            ((Annulus) this).DragStartThickness = Thickness;
                        }
                        if (snap)
                        {
                            Thickness = (((Annulus) this).DragStartThickness + (DragStartRadius - Radius));
                        }
                        else
                        {
                            Thickness = (((Annulus) this).DragStartThickness);
                        }
                    }
                    RaiseZoneChanged(radiusHandle.GetTarget(), AudienceZoneChangedTypes.Size | changeKind, stage);
                    return;
                }
                base.OnHandleDragged(sender, x, y, snap, snapper, stage);
            }
        }
        /// <summary>
        /// Runs when a handle drag ends. If a drag was recorded, the final position is replayed as
        /// a normal drag step, the layout is refreshed, and it is replayed again as the finished
        /// stage. The drag-start values are cleared only afterwards, because the replays still read
        /// them, for example in the move handle's snapping. Clearing them makes the next drag
        /// capture fresh values.
        /// </summary>
        protected override void ApplyEdit(object sender, double x, double y, bool snap, PointSnapper snapper)
        {
            if (!Double.IsNaN(DragStartX))
            {
                OnHandleDragged(sender, x, y, snap, snapper, ProjectChangedStage.Drag);
                Layout.Refresh(this, false);
                OnHandleDragged(sender, x, y, snap, snapper, ProjectChangedStage.FinishedDragging);
            }
            dragState = null;
            DragStartX = Double.NaN;
            DragStartY = Double.NaN;
            DragStartRadius = Double.NaN;
            DragStartSweep = new Angle2();
            DragStartOrientation = new Angle2();
            if (this is Annulus)
            {
                ((Annulus) this).DragStartThickness = Double.NaN;
            }
        }
        /// <summary>
        /// The arc's four handles are appended after any handles the base class supplies, in the
        /// order move, end, radius, start.
        /// </summary>
        internal override List<DragHandle> CreateHandles()
        {
            List<DragHandle> handles = base.CreateHandles();
            handles.Add(Owner2);
            handles.Add(EndHandle);
            handles.Add(radiusHandle);
            handles.Add(StartHandle);
            return handles;
        }
    }
}
