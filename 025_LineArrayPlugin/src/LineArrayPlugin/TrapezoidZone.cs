using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// A four-sided audience zone with two parallel sides: its axis runs through (X, Y) along
    /// Rotation and is Radius long (the zone's depth; the audience areas lie along it from the near
    /// end, distance 0, to the far end, distance Radius). The near side (A, the front edge) is
    /// SideALength wide, the far side (B, the back edge) SideBLength; here both are centred on the
    /// axis. Corners: 1 near-left, 2 far-left, 3 near-right, 4 far-right (left is the side at
    /// -90° from the axis). TopLeft and BottomLeft are the near and far ends of the axis, where a
    /// right trapezoid keeps its base edge. Its handles: the move handle (Owner2), a handle on each
    /// corner (changes that side's width), one on each side (moves that side along the axis), a
    /// rotation handle about the centre, and the direction arrow of the zone (DirectionIndicator).
    /// </summary>
    internal class TrapezoidZone : AudienceZoneBase
    {
        private double sideALength;
        private double sideBLength;
        private DragHandle cornerHandle1;
        private DragHandle cornerHandle2;
        private DragHandle cornerHandle3;
        private DragHandle cornerHandle4;
        private DragHandle edgeHandleA;
        private DragHandle edgeHandleB;
        private RotationHandle rotationHandle;

        /// <summary>
        /// NaN (or null) while no drag is under way; the first drag step stores the values the drag
        /// started from, and ApplyEdit clears them.
        /// </summary>
        protected double dragStartWidth = double.NaN;
        protected double dragStartSideA = double.NaN;
        protected double dragStartSideB = double.NaN;
        protected double dragStartAnchorX = double.NaN;
        protected double dragStartAnchorY = double.NaN;
        protected object dragStartState;

        public TrapezoidZone()
        {
            Owner2 = CreateHandle(DisplayMode.Position);
            cornerHandle1 = CreateHandle(DisplayMode.Handle);
            cornerHandle2 = CreateHandle(DisplayMode.Handle);
            cornerHandle3 = CreateHandle(DisplayMode.Handle);
            cornerHandle4 = CreateHandle(DisplayMode.Handle);
            edgeHandleA = CreateHandle(DisplayMode.Handle);
            edgeHandleB = CreateHandle(DisplayMode.Handle);
            rotationHandle = new RotationHandle(this, false);
            rotationHandle.Dragging += OnHandleDragged;
            rotationHandle.DragEnded += ApplyEdit;
        }

        public TrapezoidZone(double x, double y, double radius, double sideALength, double sideBLength, Angle2 rotation) : this()
        {
            Rotation = rotation;
            Radius = radius;
            SideALength = sideALength;
            SideBLength = sideBLength;
            X = x;
            Y = y;
            GetChildren();
        }

        private DragHandle CreateHandle(DisplayMode mode)
        {
            DragHandle handle = new DragHandle(0.0, 0.0, mode, this, false);
            handle.Dragging += OnHandleDragged;
            handle.DragEnded += ApplyEdit;
            return handle;
        }

        /// <summary>
        /// The direction of the axis, from the near side to the far side (the zone's orientation).
        /// </summary>
        public Angle2 Rotation
        {
            get { return Orientation; }
            set { Orientation = value; }
        }

        public virtual double SideALength
        {
            get { return sideALength; }
            set
            {
                if (sideALength != value)
                {
                    sideALength = value;
                    NotifyChanged(ZoneChangeFlags.SizeChanged);
                }
            }
        }

        public virtual double SideBLength
        {
            get { return sideBLength; }
            set
            {
                if (sideBLength != value)
                {
                    sideBLength = value;
                    NotifyChanged(ZoneChangeFlags.SizeChanged);
                }
            }
        }

        /// <summary>
        /// The wider of the two sides. Setting it scales both sides by the same factor.
        /// </summary>
        public double Depth
        {
            get { return Math.Max(SideALength, SideBLength); }
            set
            {
                double depth = Depth;
                if (depth == 0.0)
                {
                    SideALength = value;
                    SideBLength = value;
                    return;
                }
                double factor = value / depth;
                SideALength *= factor;
                SideBLength *= factor;
            }
        }

        /// <summary>
        /// The angle whose tangent is the growth of the width over the depth, (B - A) / Radius.
        /// </summary>
        public Angle2 SlantAngle
        {
            get { return new Angle2(Math.Atan2(SideBLength - SideALength, Radius) * 180.0 / Math.PI); }
        }

        private double Cos => Rotation.Cos;

        private double Sin => Rotation.Sin;

        private double NearX => X - Cos * Radius / 2.0;

        private double NearY => Y - Sin * Radius / 2.0;

        private double FarX => X + Cos * Radius / 2.0;

        private double FarY => Y + Sin * Radius / 2.0;

        /// <summary>
        /// Where the profile starts on the base line for a right angle on side A or on side B;
        /// both lie at the near end of the axis.
        /// </summary>
        protected double BaseAnchorAX => NearX;

        protected double BaseAnchorAY => NearY;

        protected double BaseAnchorBX => NearX;

        protected double BaseAnchorBY => NearY;

        /// <summary>
        /// The origin of the zone's own frame (its Left/Top): the areas' distances count from it
        /// along the axis. Setting it moves the whole zone.
        /// </summary>
        protected virtual double AnchorX
        {
            get { return BaseAnchorAX; }
            set { X += value - AnchorX; }
        }

        protected virtual double AnchorY
        {
            get { return BaseAnchorAY; }
            set { Y += value - AnchorY; }
        }

        public override double Left
        {
            get { return AnchorX; }
            set { AnchorX = value; }
        }

        public override double Top
        {
            get { return AnchorY; }
            set { AnchorY = value; }
        }

        /// <summary>
        /// The near end of the axis.
        /// </summary>
        public virtual double TopLeftX => NearX;

        public virtual double TopLeftY => NearY;

        /// <summary>
        /// The far end of the axis.
        /// </summary>
        public virtual double BottomLeftX => FarX;

        public virtual double BottomLeftY => FarY;

        /// <summary>
        /// Setting a corner coordinate moves the whole zone, keeping its form.
        /// </summary>
        public virtual double Corner1X
        {
            get { return NearX + Sin * SideALength / 2.0; }
            set { X += value - Corner1X; }
        }

        public virtual double Corner1Y
        {
            get { return NearY - Cos * SideALength / 2.0; }
            set { Y += value - Corner1Y; }
        }

        public virtual double Corner2X
        {
            get { return FarX + Sin * SideBLength / 2.0; }
            set { X += value - Corner2X; }
        }

        public virtual double Corner2Y
        {
            get { return FarY - Cos * SideBLength / 2.0; }
            set { Y += value - Corner2Y; }
        }

        public virtual double Corner3X
        {
            get { return NearX - Sin * SideALength / 2.0; }
            set { X += value - Corner3X; }
        }

        public virtual double Corner3Y
        {
            get { return NearY + Cos * SideALength / 2.0; }
            set { Y += value - Corner3Y; }
        }

        public virtual double Corner4X
        {
            get { return FarX - Sin * SideBLength / 2.0; }
            set { X += value - Corner4X; }
        }

        public virtual double Corner4Y
        {
            get { return FarY + Cos * SideBLength / 2.0; }
            set { Y += value - Corner4Y; }
        }

        public PointF CornerPoint1
        {
            get { return new PointF((float)Corner1X, (float)Corner1Y); }
            set
            {
                Corner1X = value.X;
                Corner1Y = value.Y;
            }
        }

        public PointF CornerPoint2
        {
            get { return new PointF((float)Corner2X, (float)Corner2Y); }
            set
            {
                Corner2X = value.X;
                Corner2Y = value.Y;
            }
        }

        public PointF CornerPoint3
        {
            get { return new PointF((float)Corner3X, (float)Corner3Y); }
            set
            {
                Corner3X = value.X;
                Corner3Y = value.Y;
            }
        }

        public PointF CornerPoint4
        {
            get { return new PointF((float)Corner4X, (float)Corner4Y); }
            set
            {
                Corner4X = value.X;
                Corner4Y = value.Y;
            }
        }

        public PointF[] CornerPoints => new PointF[] { CornerPoint1, CornerPoint2, CornerPoint3, CornerPoint4 };

        /// <summary>
        /// The near side (corners 1 and 3).
        /// </summary>
        public Segment LeftEdge => new Segment(CornerPoint1, CornerPoint3);

        /// <summary>
        /// The far side (corners 2 and 4).
        /// </summary>
        public Segment RightEdge => new Segment(CornerPoint2, CornerPoint4);

        protected override Segment[] AxisSettings
        {
            get { return new Segment[] { new Segment(CornerPoint1, CornerPoint2), new Segment(CornerPoint3, CornerPoint4), LeftEdge, RightEdge }; }
        }

        private PointF Centre
        {
            get
            {
                return new PointF((float)((Corner1X + Corner2X + Corner3X + Corner4X) / 4.0), (float)((Corner1Y + Corner2Y + Corner3Y + Corner4Y) / 4.0));
            }
        }

        /// <summary>
        /// The middle of the far side, where the direction arrow starts.
        /// </summary>
        public override double AbsoluteX
        {
            get { return (Corner2X + Corner4X) / 2.0; }
            protected set { X += value - AbsoluteX; }
        }

        public override double AbsoluteY
        {
            get { return (Corner2Y + Corner4Y) / 2.0; }
            protected set { Y += value - AbsoluteY; }
        }

        /// <summary>
        /// The corner fields of the zone panel: front left (1), front right (3), back left (2) and
        /// back right (4).
        /// </summary>
        public override double Distance
        {
            get { return Corner1X; }
            set { Corner1X = value; }
        }

        public override double Spread
        {
            get { return Corner1Y; }
            set { Corner1Y = value; }
        }

        public override double Weight
        {
            get { return Corner3X; }
            set { Corner3X = value; }
        }

        public override double Length
        {
            get { return Corner3Y; }
            set { Corner3Y = value; }
        }

        public override double Tilt
        {
            get { return Corner2X; }
            set { Corner2X = value; }
        }

        public override double Offset
        {
            get { return Corner2Y; }
            set { Corner2Y = value; }
        }

        public override double Scale
        {
            get { return Corner4X; }
            set { Corner4X = value; }
        }

        public override double Opacity
        {
            get { return Corner4Y; }
            set { Corner4Y = value; }
        }

        protected DragHandle CornerHandle1 => cornerHandle1;

        protected DragHandle CornerHandle2 => cornerHandle2;

        protected DragHandle CornerHandle3 => cornerHandle3;

        protected DragHandle CornerHandle4 => cornerHandle4;

        protected DragHandle EdgeHandleA => edgeHandleA;

        protected DragHandle EdgeHandleB => edgeHandleB;

        protected RotationHandle RotationHandle => rotationHandle;

        /// <summary>
        /// The zone's direction arrow.
        /// </summary>
        protected ScaledHandle DirectionIndicator => Handle;

        /// <summary>
        /// The width of the zone across the axis at the area's start distance.
        /// </summary>
        public double StartExtent(IElement2 element)
        {
            return WidthAt(element.X);
        }

        public double EndExtent(IElement2 element)
        {
            return WidthAt(element.Rotation);
        }

        private double WidthAt(double distance)
        {
            if (Radius == 0.0)
            {
                return SideALength;
            }
            return SideALength + (SideBLength - SideALength) * distance / Radius;
        }

        /// <summary>
        /// The point on the axis at the area's start (Edge...) or end (Opposite...) distance.
        /// </summary>
        public virtual double EdgeMidpointX(IElement2 element)
        {
            return X - Cos * (Radius / 2.0 - element.X);
        }

        public virtual double EdgeMidpointY(IElement2 element)
        {
            return Y - Sin * (Radius / 2.0 - element.X);
        }

        public virtual double OppositeMidpointX(IElement2 element)
        {
            return X - Cos * (Radius / 2.0 - element.Rotation);
        }

        public virtual double OppositeMidpointY(IElement2 element)
        {
            return Y - Sin * (Radius / 2.0 - element.Rotation);
        }

        /// <summary>
        /// Where the area's start line meets the left (Top...) and right (Bottom...) sides, and its
        /// end line (Far...).
        /// </summary>
        public virtual double TopHandleX(IElement2 element)
        {
            return EdgeMidpointX(element) + Sin * StartExtent(element) / 2.0;
        }

        public virtual double TopHandleY(IElement2 element)
        {
            return EdgeMidpointY(element) - Cos * StartExtent(element) / 2.0;
        }

        public virtual double BottomHandleX(IElement2 element)
        {
            return EdgeMidpointX(element) - Sin * StartExtent(element) / 2.0;
        }

        public virtual double BottomHandleY(IElement2 element)
        {
            return EdgeMidpointY(element) + Cos * StartExtent(element) / 2.0;
        }

        public virtual double FarTopHandleX(IElement2 element)
        {
            return OppositeMidpointX(element) + Sin * EndExtent(element) / 2.0;
        }

        public virtual double FarTopHandleY(IElement2 element)
        {
            return OppositeMidpointY(element) - Cos * EndExtent(element) / 2.0;
        }

        public virtual double FarBottomHandleX(IElement2 element)
        {
            return OppositeMidpointX(element) - Sin * EndExtent(element) / 2.0;
        }

        public virtual double FarBottomHandleY(IElement2 element)
        {
            return OppositeMidpointY(element) + Cos * EndExtent(element) / 2.0;
        }

        public override double MeasureLeft(IElement2 element) => TopHandleX(element);

        public override double MeasureTop(IElement2 element) => TopHandleY(element);

        public override double MeasureRight(IElement2 element) => BottomHandleX(element);

        public override double MeasureBottom(IElement2 element) => BottomHandleY(element);

        public override double MeasureWidth(IElement2 element) => FarTopHandleX(element);

        public override double MeasureHeight(IElement2 element) => FarTopHandleY(element);

        public override double MeasureArea(IElement2 element) => FarBottomHandleX(element);

        public override double MeasureDistance(IElement2 element) => FarBottomHandleY(element);

        public override double MeasureAngle(IElement2 element) => EdgeMidpointX(element);

        public override double MeasureWeight(IElement2 element) => EdgeMidpointY(element);

        public override double MeasureRatio(IElement2 element) => OppositeMidpointX(element);

        public override double MeasureMinimum(IElement2 element) => OppositeMidpointY(element);

        public override ICollection<EdgeLoop> CollectMarkers(IElement2 element)
        {
            return BuildEdgeLoops(element);
        }

        /// <summary>
        /// The area as two triangles in the zone's own frame (x along the axis from the anchor, y
        /// across it, z the height).
        /// </summary>
        public virtual ICollection<EdgeLoop> BuildEdgeLoops(IElement2 element)
        {
            double startHalf = StartExtent(element) / 2.0;
            double endHalf = EndExtent(element) / 2.0;
            List<Point3D> list = new List<Point3D>
            {
                new Point3D(element.X, -startHalf, element.Y),
                new Point3D(element.X, startHalf, element.Y),
                new Point3D(element.Rotation, -endHalf, element.Scale),
                new Point3D(element.Rotation, endHalf, element.Scale)
            };
            return new List<EdgeLoop> { new EdgeLoop(list.GetRange(1, 3)), new EdgeLoop(list.GetRange(0, 3)) };
        }

        public virtual void SetRightSlantAngle(double angle)
        {
            SideBLength = SideALength + Radius * Math.Tan(angle);
        }

        public virtual void SetLeftSlantAngle(double angle)
        {
            SideALength = SideBLength - Radius * Math.Tan(angle);
        }

        public virtual string GetDisplayName()
        {
            return "Trapezoid";
        }

        public override string ZoneTypeName()
        {
            return GetDisplayName();
        }

        public override object Clone()
        {
            TrapezoidZone clone = new TrapezoidZone(X, Y, Radius, SideALength, SideBLength, Rotation.Normalize());
            Layout.AddClone(clone);
            return clone;
        }

        /// <summary>
        /// A half turn about the anchor.
        /// </summary>
        public virtual void FlipAroundOrigin()
        {
            double anchorX = AnchorX;
            double anchorY = AnchorY;
            Rotation.Subtract(Angle2.HalfTurn);
            AnchorX = anchorX;
            AnchorY = anchorY;
            RaiseZoneChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
        }

        /// <summary>
        /// Mirrors the zone across its middle: the near and far sides swap widths.
        /// </summary>
        public virtual void FlipInPlace()
        {
            double sideA = SideALength;
            SideALength = SideBLength;
            SideBLength = sideA;
            RaiseZoneChanged(null, AudienceZoneChangedTypes.All, ProjectChangedStage.FromGUI);
        }

        public override void Drag(PointF start, PointF end, PointSnapper snapper, bool snap)
        {
            BuildFromDragPoints(start, end, snapper, snap);
        }

        /// <summary>
        /// Draws the zone over the dragged rectangle: the axis along x from the start to the end
        /// point, the far side as wide as the rectangle is high and the near side half that.
        /// Constrained, both sides are as wide as the zone is deep.
        /// </summary>
        public virtual void BuildFromDragPoints(PointF start, PointF end, PointSnapper snapper, bool constrain)
        {
            Rotation = new Angle2(end.X >= start.X ? 0.0 : 180.0);
            Radius = Math.Abs(end.X - start.X);
            Radius += PointSnapper.Snap(snapper, new Segment[] { RightEdge }, SizeMode.None);
            double height = Math.Abs(end.Y - start.Y);
            SideBLength = constrain ? Radius : height;
            SideALength = constrain ? Radius : height / 2.0;
            X = start.X + Cos * Radius / 2.0;
            Y = (start.Y + end.Y) / 2.0;
        }

        public virtual void WriteProperties(DataStore store, string prefix)
        {
            store.Write(prefix + ".Radius", Radius);
            store.Write(prefix + ".SideA", SideALength);
            store.Write(prefix + ".SideB", SideBLength);
        }

        protected virtual void ReadProperties(DataStore store, string prefix)
        {
            Radius = store.Read(prefix + ".Radius", Radius);
            SideALength = store.Read(prefix + ".SideA", SideALength);
            SideBLength = store.Read(prefix + ".SideB", SideBLength);
        }

        protected override void ReadSpecificSettings(DataStore store, string key)
        {
            ReadProperties(store, key);
        }

        public override void Unassign(DataStore store, string key)
        {
            base.Unassign(store, key);
            WriteProperties(store, key);
        }

        protected override void InitializeDefaults()
        {
            base.InitializeDefaults();
            Radius = 20.0;
            sideALength = 10.0;
            sideBLength = 20.0;
        }

        public override GraphicsPath GetPath()
        {
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(new PointF[] { CornerPoint1, CornerPoint2, CornerPoint4, CornerPoint3 });
            return path;
        }

        /// <summary>
        /// Where the cut line through (lineX, lineY) crosses the zone, as segments in the plane of
        /// the cut.
        /// </summary>
        public override List<GraphicsPath> BuildPaths(double lineX, double lineY, Angle2 lineAngle)
        {
            PointF[] corners = { CornerPoint1, CornerPoint2, CornerPoint4, CornerPoint3 };
            List<PointF> hits = new List<PointF>();
            for (int i = 0; i < corners.Length; i++)
            {
                PointF a = corners[i];
                PointF b = corners[(i + 1) % corners.Length];
                PointF hit = GeometryMath.SegmentLineIntersection(lineX, lineY, lineAngle, a.X, a.Y, b.X, b.Y);
                if (!(float.IsNaN(hit.X) || float.IsNaN(hit.Y)) && !hits.Contains(hit))
                {
                    hits.Add(hit);
                }
            }
            List<GraphicsPath> paths = new List<GraphicsPath>();
            if (hits.Count == 0)
            {
                return paths;
            }
            if (hits.Count % 2 > 0)
            {
                hits.Add(hits[hits.Count - 1]);
            }
            hits.Sort(GeometryMath.ComparePoints);
            for (int i = 0; i < hits.Count; i += 2)
            {
                PointF first = GeometryMath.ProjectPoint(hits[i].X, hits[i].Y, 0.0, lineX, lineY, lineAngle);
                PointF second = GeometryMath.ProjectPoint(hits[i + 1].X, hits[i + 1].Y, 0.0, lineX, lineY, lineAngle);
                GraphicsPath path = new GraphicsPath();
                path.AddLine(first.X, first.Y, second.X, second.Y);
                paths.Add(path);
            }
            return paths;
        }

        public override List<DragHandle> GetChildren()
        {
            List<DragHandle> handles = CreateHandles();
            UpdateHandleLayout();
            return handles;
        }

        internal override List<DragHandle> CreateHandles()
        {
            List<DragHandle> handles = base.CreateHandles();
            handles.Add(Owner2);
            handles.Add(cornerHandle1);
            handles.Add(cornerHandle2);
            handles.Add(cornerHandle3);
            handles.Add(cornerHandle4);
            handles.Add(edgeHandleA);
            handles.Add(edgeHandleB);
            handles.Add(rotationHandle);
            return handles;
        }

        /// <summary>
        /// Puts every handle on the current geometry.
        /// </summary>
        protected virtual void UpdateHandleLayout()
        {
            UpdateHandleAnchor();
            PointF centre = Centre;
            Owner2.X = centre.X;
            Owner2.Y = centre.Y;
            Owner2.isActive = false;
            PlaceHandle(cornerHandle1, Corner1X, Corner1Y, Rotation.Degrees - 135.0);
            PlaceHandle(cornerHandle2, Corner2X, Corner2Y, Rotation.Degrees - 45.0);
            PlaceHandle(cornerHandle3, Corner3X, Corner3Y, Rotation.Degrees + 135.0);
            PlaceHandle(cornerHandle4, Corner4X, Corner4Y, Rotation.Degrees + 45.0);
            PlaceHandle(edgeHandleA, (Corner1X + Corner3X) / 2.0, (Corner1Y + Corner3Y) / 2.0, Rotation.Degrees + 180.0);
            PlaceHandle(edgeHandleB, (Corner2X + Corner4X) / 2.0, (Corner2Y + Corner4Y) / 2.0, Rotation.Degrees);
            // The rotation handle sits beyond the far side, a quarter of the depth out, and turns
            // the zone about its centre.
            rotationHandle.X = AbsoluteX + Cos * Radius / 4.0;
            rotationHandle.Y = AbsoluteY + Sin * Radius / 4.0;
            rotationHandle.CenterX = X;
            rotationHandle.CenterY = Y;
        }

        private static void PlaceHandle(DragHandle handle, double x, double y, double degrees)
        {
            handle.X = x;
            handle.Y = y;
            handle.isActive = true;
            handle.isResizing = true;
            handle.Orientation.Degrees = degrees;
        }

        protected override void OnHandleDragged(object sender, double x, double y, bool constrained, PointSnapper snapper, ProjectChangedStage stage)
        {
            ApplyDrag(sender, x, y, constrained, snapper, stage);
        }

        /// <summary>
        /// One step of a handle drag to (x, y). snapAngle snaps a turn to 15° steps.
        /// </summary>
        protected virtual void ApplyDrag(object handle, double x, double y, bool snapAngle, PointSnapper snapper, ProjectChangedStage stage)
        {
            AudienceZoneChangedTypes progress = stage == ProjectChangedStage.FinishedDragging ? AudienceZoneChangedTypes.None : AudienceZoneChangedTypes.ChangeInProgress;
            if (double.IsNaN(dragStartWidth))
            {
                dragStartWidth = Radius;
                dragStartSideA = SideALength;
                dragStartSideB = SideBLength;
                dragStartAnchorX = AnchorX;
                dragStartAnchorY = AnchorY;
            }
            if (dragStartState == null)
            {
                dragStartState = Layout.CaptureState(this);
            }
            // Offsets from the axis: along it (ds) and across it (dp), from the near and far ends.
            double nearAlong = (x - NearX) * Cos + (y - NearY) * Sin;
            double farAlong = (x - FarX) * Cos + (y - FarY) * Sin;
            double across = -(x - X) * Sin + (y - Y) * Cos;
            if (handle == Owner2)
            {
                PointF centre = Centre;
                X += x - centre.X;
                Y += y - centre.Y;
                PointF snapped = PointSnapper.Snap(Centre, snapper, CornerPoints, AxisSettings, SizeMode.None);
                X += snapped.X - Centre.X;
                Y += snapped.Y - Centre.Y;
                RaiseZoneChanged(Owner2.GetTarget(), AudienceZoneChangedTypes.Position | progress, stage);
            }
            else if (handle == cornerHandle1 || handle == cornerHandle3)
            {
                SideALength = 2.0 * Math.Abs(across);
                SideALength += PointSnapper.Snap(snapper, new Segment[] { LeftEdge }, true, SizeMode.None);
                RaiseZoneChanged(((DragHandle)handle).GetTarget(), AudienceZoneChangedTypes.Size | progress, stage);
            }
            else if (handle == cornerHandle2 || handle == cornerHandle4)
            {
                SideBLength = 2.0 * Math.Abs(across);
                SideBLength += PointSnapper.Snap(snapper, new Segment[] { RightEdge }, true, SizeMode.None);
                RaiseZoneChanged(((DragHandle)handle).GetTarget(), AudienceZoneChangedTypes.Size | progress, stage);
            }
            else if (handle == edgeHandleA)
            {
                // The far side stays; the near side follows the pointer along the axis.
                double farX = FarX;
                double farY = FarY;
                Radius = Math.Max(0.5, Radius - nearAlong);
                Radius += PointSnapper.Snap(snapper, new Segment[] { LeftEdge }, SizeMode.None);
                X = farX - Cos * Radius / 2.0;
                Y = farY - Sin * Radius / 2.0;
                RaiseZoneChanged(edgeHandleA.GetTarget(), AudienceZoneChangedTypes.Size | progress, stage);
            }
            else if (handle == edgeHandleB)
            {
                double nearX = NearX;
                double nearY = NearY;
                Radius = Math.Max(0.5, Radius + farAlong);
                Radius += PointSnapper.Snap(snapper, new Segment[] { RightEdge }, SizeMode.None);
                X = nearX + Cos * Radius / 2.0;
                Y = nearY + Sin * Radius / 2.0;
                RaiseZoneChanged(edgeHandleB.GetTarget(), AudienceZoneChangedTypes.Size | progress, stage);
            }
            else if (handle == rotationHandle)
            {
                double centreX = X;
                double centreY = Y;
                Angle2 angle = new Angle2(y - centreY, x - centreX);
                if (snapAngle)
                {
                    angle.Degrees = Math.Round(angle.Degrees / 15.0) * 15.0;
                }
                Rotation = angle;
                X = centreX;
                Y = centreY;
                if (!snapAngle)
                {
                    Rotation.Add(PointSnapper.GetOffset(snapper, AxisSettings, SizeMode.None));
                    X = centreX;
                    Y = centreY;
                }
                RaiseZoneChanged(rotationHandle.GetTarget(), AudienceZoneChangedTypes.Orientation | progress, stage);
                NotifyChanged(ZoneChangeFlags.OrientationChanged);
            }
            else
            {
                base.OnHandleDragged(handle, x, y, snapAngle, snapper, stage);
            }
        }

        /// <summary>
        /// The end of a handle drag: the last position is applied once more as a drag step, the
        /// profile follows, then it is applied as the finishing step; the drag-start values are
        /// cleared.
        /// </summary>
        protected override void ApplyEdit(object sender, double x, double y, bool snap, PointSnapper snapper)
        {
            if (!double.IsNaN(dragStartWidth))
            {
                ApplyDrag(sender, x, y, snap, snapper, ProjectChangedStage.Drag);
                Layout.Refresh(this, false);
                ApplyDrag(sender, x, y, snap, snapper, ProjectChangedStage.FinishedDragging);
            }
            dragStartState = null;
            dragStartWidth = double.NaN;
            dragStartSideA = double.NaN;
            dragStartSideB = double.NaN;
            dragStartAnchorX = double.NaN;
            dragStartAnchorY = double.NaN;
        }
    }
}
