/*
 * Models an annular sector: a ring slice bounded by an outer arc of Radius, an inner arc of radius
 * Thickness, and two radial edges at Orientation minus and plus half of SweepAngle. Most point
 * getters are derived from CenterX, CenterY, Thickness, Orientation and SweepAngle. Their setters
 * only translate the centre by the difference, so moving any one point moves the whole shape
 * without reshaping it. GetPath draws the outline, while BuildPaths intersects a line with the
 * shape and uses IsInside to keep only the pieces inside it. A dedicated thickness handle feeds
 * OnHandleDragged and DragThickness, which record drag-start values before they change Thickness
 * and Radius.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    internal sealed class Annulus : ArcShape
    {
        /// <summary>
        /// Backing field for the inner radius, which is saved under the ".InnerRadius" key.
        /// InitializeDefaults, ReadSpecificSettings and the constructor write it directly, so they
        /// skip the clamping and change notification that the Thickness setter applies.
        /// </summary>
        private double thickness;

        private DragHandle thicknessHandle;

        /// <summary>
        /// NaN means no drag-start value has been captured yet; OnHandleDragged fills it on the
        /// first drag event.
        /// </summary>
        private double dragStartThickness;


        public Annulus()
        {
            // NaN is set before anything else, so the first drag event captures the starting
            // Thickness.
            this.DragStartThickness = double.NaN;
            this.InitializeDefaults();
            // The handle is created at the origin. UpdateHandleAnchor later moves it onto
            // ThicknessHandlePoint.
            this.ThicknessHandle = new DragHandle(0.0, 0.0, DisplayMode.rwkg, (IShapeModel)this, false);
            this.ThicknessHandle.DragEnded += new AudienceChangedHandler(this.ApplyEdit);
            this.ThicknessHandle.Dragging += new ProjectChangedHandler(this.OnHandleDragged);
        }

        public Annulus(double x, double y, double radius, Angle2 rotation, Angle2 spread, double thickness)
            : this()
        {
            this.Orientation = rotation;
            // The inner radius is stored first, so Radius is clamped against it and not against the
            // default 20. Thickness is then clamped against the new Radius.
            this.thickness = thickness;
            this.Radius = radius;
            this.SweepAngle = spread;
            this.Thickness = thickness;
            // Position is applied last because BaseX and BaseY are read from Thickness,
            // Orientation and the centre. Translating after the geometry is final lands the base
            // point exactly on (x, y).
            this.BaseX = x;
            this.BaseY = y;
            // GetChildren is called once every geometric property has been set.
            this.GetChildren();
        }

        public override double Thickness
        {
            get
            {
                return this.thickness;
            }
            set
            {
                // Keeps 0.5 <= Thickness <= Radius - 0.5. With Radius 50, a value of 60 becomes
                // 49.5 and a value of 0 becomes 0.5.
                this.thickness = Math.Min(Math.Max(0.5, value), this.Radius - 0.5);
                this.NotifyChanged(AudienceZoneBase.ZoneChangeFlags.ReferenceChanged);
            }
        }

        public override double Radius
        {
            get
            {
                return base.Radius;
            }
            set
            {
                // Keeps the outer radius at least 0.5 beyond the inner one. With Thickness 20,
                // setting 10 gives 20.5.
                base.Radius = Math.Max(this.Thickness + 0.5, value);
            }
        }

        public override double Size
        {
            get
            {
                // Size is the ring width. Setting it keeps the inner radius and moves the outer
                // arc: with Thickness 20, Size 30 gives Radius 50.
                return this.Radius - this.Thickness;
            }
            set
            {
                this.Radius = this.Thickness + value;
            }
        }

        protected override double BaseX
        {
            get
            {
                // The base point is the midpoint between the inner point on the orientation axis
                // (ThicknessHandleX) and TipX.
                return (this.ThicknessHandleX + this.TipX) / 2.0;
            }
            set
            {
                // Only the difference from the current value is applied to the centre, so the
                // sector moves rigidly and keeps its shape.
                double num = value - this.BaseX;
                this.CenterX = this.CenterX + num;
            }
        }

        protected override double BaseY
        {
            get
            {
                return (this.ThicknessHandleY + this.TipY) / 2.0;
            }
            set
            {
                double num = value - this.BaseY;
                this.CenterY = this.CenterY + num;
            }
        }

        public double InnerStartX
        {
            get
            {
                // Inner arc point at the start angle, which is Orientation minus half of
                // SweepAngle.
                return this.CenterX + this.Thickness * Math.Cos(this.Orientation.oelb - this.SweepAngle.oelb / 2d);
            }
            set
            {
                double num = value - this.InnerStartX;
                this.CenterX = this.CenterX + num;
            }
        }

        public double InnerStartY
        {
            get
            {
                return this.CenterY + this.Thickness * Math.Sin(this.Orientation.oelb - this.SweepAngle.oelb / 2d);
            }
            set
            {
                double num = value - this.InnerStartY;
                this.CenterY = this.CenterY + num;
            }
        }

        public double InnerEndX
        {
            get
            {
                // Inner arc point at the end angle, which is Orientation plus half of SweepAngle.
                return this.CenterX + this.Thickness * Math.Cos(this.Orientation.oelb + this.SweepAngle.oelb / 2d);
            }
            set
            {
                double num = value - this.InnerEndX;
                this.CenterX = this.CenterX + num;
            }
        }

        public double InnerEndY
        {
            get
            {
                return this.CenterY + this.Thickness * Math.Sin(this.Orientation.oelb + this.SweepAngle.oelb / 2d);
            }
            set
            {
                double num = value - this.InnerEndY;
                this.CenterY = this.CenterY + num;
            }
        }

        public double ThicknessHandleX
        {
            get
            {
                // Point on the orientation axis at the inner radius; this is where the thickness
                // handle sits.
                return this.CenterX + this.Thickness * this.Orientation.Cosine;
            }
            set
            {
                double num = value - this.ThicknessHandleX;
                this.CenterX = this.CenterX + num;
            }
        }

        public double ThicknessHandleY
        {
            get
            {
                return this.CenterY + this.Thickness * this.Orientation.Sine;
            }
            set
            {
                double num = value - this.ThicknessHandleY;
                this.CenterY = this.CenterY + num;
            }
        }

        public override double Left
        {
            get
            {
                // Left and Top report the thickness handle point, so setting them moves the whole
                // shape until that point reaches the value.
                return this.ThicknessHandleX;
            }
            set
            {
                this.ThicknessHandleX = value;
            }
        }

        public override double Top
        {
            get
            {
                return this.ThicknessHandleY;
            }
            set
            {
                this.ThicknessHandleY = value;
            }
        }

        public PointF InnerStartPoint
        {
            get
            {
                return new PointF((float)this.InnerStartX, (float)this.InnerStartY);
            }
            set
            {
                this.InnerStartX = (double)value.X;
                this.InnerStartY = (double)value.Y;
            }
        }

        public PointF InnerEndPoint
        {
            get
            {
                return new PointF((float)this.InnerEndX, (float)this.InnerEndY);
            }
            set
            {
                this.InnerEndX = (double)value.X;
                this.InnerEndY = value.Y;
            }
        }

        public PointF ThicknessHandlePoint
        {
            get
            {
                return new PointF((float)this.ThicknessHandleX, (float)this.ThicknessHandleY);
            }
            set
            {
                this.ThicknessHandleX = value.X;
                this.ThicknessHandleY = value.Y;
            }
        }

        public override double Distance
        {
            get
            {
                // Distance, Spread, Weight and Length pass straight through to the inner start and
                // end coordinates, so setting any of them translates the shape.
                return this.InnerStartX;
            }
            set
            {
                this.InnerStartX = value;
            }
        }

        public override double Spread
        {
            get
            {
                return this.InnerStartY;
            }
            set
            {
                this.InnerStartY = value;
            }
        }

        public override double Weight
        {
            get
            {
                return this.InnerEndX;
            }
            set
            {
                this.InnerEndX = value;
            }
        }

        public override double Length
        {
            get
            {
                return this.InnerEndY;
            }
            set
            {
                this.InnerEndY = value;
            }
        }

        public override Segment InnerStart
        {
            get
            {
                // Radial edge from the inner start point to the outer StartPoint.
                return new Segment(this.InnerStartPoint, this.StartPoint);
            }
        }

        public override Segment InnerEnd
        {
            get
            {
                return new Segment(this.InnerEndPoint, this.EndPoint);
            }
        }

        public override PointF[] CornerPoints
        {
            get
            {
                // The corners are listed in outline order: inner start, outer start, outer end,
                // inner end.
                return new PointF[]
                {
                    this.InnerStartPoint,
                    this.StartPoint,
                    this.EndPoint,
                    this.InnerEndPoint
                };
            }
        }

        internal DragHandle ThicknessHandle
        {
            get
            {
                return thicknessHandle;
            }
            private set
            {
                thicknessHandle = value;
            }
        }

        internal double DragStartThickness
        {
            get
            {
                return dragStartThickness;
            }
            set
            {
                dragStartThickness = value;
            }
        }

        public override string ZoneTypeName()
        {
            return "Annulus";
        }

        public override object Clone()
        {
            // Clone rebuilds the shape from its base point and dimensions and then registers it
            // with Layout.AddClone.
            Annulus copy = new Annulus(this.BaseX, this.BaseY, this.Radius, Orientation.alfd(), SweepAngle.alfd(), this.Thickness);
            Layout.AddClone(copy);
            return copy;
        }

        public override GraphicsPath GetPath()
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            // The inner arc is traced backwards, from the end angle through a negative sweep to
            // the start angle, so the path runs round the ring in one direction.
            graphicsPath.AddArc((float)(this.CenterX - this.thickness), (float)(this.CenterY - this.thickness), 2.0f * (float)this.thickness, 2.0f * (float)this.thickness, (float)(this.Orientation.oela + (float)this.SweepAngle.oela / 2.0f), (float)(-this.SweepAngle.oela));
            graphicsPath.AddLine((float)this.Distance, (float)this.Spread, (float)this.Tilt, (float)this.Offset);
            // The outer arc runs forward from the start angle. CloseFigure then joins its end back
            // to the first point of the figure.
            graphicsPath.AddArc((float)(this.CenterX - this.Radius), (float)(this.CenterY - this.Radius), 2.0f * (float)this.Radius, 2.0f * (float)this.Radius, (float)this.Orientation.oela - (float)this.SweepAngle.oela / 2.0f, (float)this.SweepAngle.oela);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        public override List<GraphicsPath> BuildPaths(double originX, double originY, Angle2 angle)
        {
            // Collects the points where the line through (originX, originY) at angle meets the
            // outer arc, then the inner arc, within the swept range.
            List<PointF> list = GeometryMath.LineCircleIntersections(originX, originY, angle, this.CenterX, this.CenterY, this.Radius, new Angle2(this.Orientation.oela - this.SweepAngle.oela / 2.0), this.SweepAngle);
            foreach (PointF pointF in GeometryMath.LineCircleIntersections(originX, originY, angle, this.CenterX, this.CenterY, this.Thickness, new Angle2(this.Orientation.oela - this.SweepAngle.oela / 2.0), this.SweepAngle))
            {
                list.Add(pointF);
            }
            PointF pointF2 = GeometryMath.SegmentLineIntersection(originX, originY, angle, this.InnerStartX, this.InnerStartY, this.StartX, this.StartY);
            // A NaN coordinate means the line misses this radial edge.
            if (!float.IsNaN(pointF2.X) && !float.IsNaN(pointF2.Y))
            {
                list.Add(pointF2);
            }
            PointF pointF3 = GeometryMath.SegmentLineIntersection(originX, originY, angle, this.InnerEndX, this.InnerEndY, this.EndX, this.EndY);
            // The second edge point is skipped when it equals the first, for example when the line
            // passes through a point both edges share, so a single crossing is not counted twice.
            if (!float.IsNaN(pointF3.X) && !float.IsNaN(pointF3.Y) && (list.Count == 0 || pointF2 != pointF3))
            {
                list.Add(pointF3);
            }
            List<GraphicsPath> result = new List<GraphicsPath>();
            if (list.Count == 0)
            {
                return result;
            }
            // An odd count is made even by repeating the last point. For example, 3 hits become 4,
            // with the last pair forming a zero-length step.
            if (list.Count % 2 > 0)
            {
                list.Add(list[list.Count - 1]);
            }
            // The points are ordered with GeometryMath.wxrc, so that consecutive entries form the
            // pieces of the line tested in AddVisibleSegments.
            list.Sort(new Comparison<PointF>(GeometryMath.wxrc));
            this.AddVisibleSegments(originX, originY, angle, list, result);
            return result;
        }

        /// <summary>
        /// Walks consecutive point pairs and tests the midpoint of each pair with IsInside. An
        /// inside pair becomes a projected line path. Outside pairs can produce single-point paths:
        /// one at the earlier point when the previous pair was also outside, and one at the last
        /// point when the final pair is outside. Because flag starts true, an outside first pair
        /// adds no point. For points A, B, C with A–B inside and B–C outside, the result is line
        /// A–B plus a point at C.
        /// </summary>
        private void AddVisibleSegments(double originX, double originY, Angle2 angle, IList<PointF> points, IList<GraphicsPath> paths)
        {
            bool flag = true;
            for (int i = 1; i < points.Count; i++)
            {
                if (this.IsInside((points[i].X + points[i - 1].X) / 2f, (points[i].Y + points[i - 1].Y) / 2f))
                {
                    paths.Add(new GraphicsPath());
                    // Both ends are projected through GeometryMath.ProjectPoint with the same
                    // origin and angle before they are added.
                    PointF pointF = GeometryMath.ProjectPoint((double)points[i - 1].X, (double)points[i - 1].Y, 0.0, originX, originY, angle);
                    PointF pointF2 = GeometryMath.ProjectPoint((double)points[i].X, (double)points[i].Y, 0.0, originX, originY, angle);
                    paths[paths.Count - 1].AddLine(pointF.X, pointF.Y, pointF2.X, pointF2.Y);
                    flag = true;
                }
                else
                {
                    if (!flag)
                    {
                        paths.Add(new GraphicsPath());
                        PointF pointF3 = GeometryMath.ProjectPoint((double)points[i - 1].X, (double)points[i - 1].Y, 0.0, originX, originY, angle);
                        paths[paths.Count - 1].AddLine(pointF3.X, pointF3.Y, pointF3.X, pointF3.Y);
                    }
                    if (i == points.Count - 1)
                    {
                        paths.Add(new GraphicsPath());
                        PointF pointF4 = GeometryMath.ProjectPoint((double)points[i].X, (double)points[i].Y, 0.0, originX, originY, angle);
                        paths[paths.Count - 1].AddLine(pointF4.X, pointF4.Y, pointF4.X, pointF4.Y);
                    }
                    flag = false;
                }
            }
        }

        protected override void ReadSpecificSettings(DataStore store, string prefix)
        {
            // The stored inner radius is read directly into the field, with the current Thickness
            // as the default, and then the base settings are read.
            thickness = store.miuk(prefix + ".InnerRadius", Thickness);
            base.ReadSpecificSettings(store, prefix);
        }

        public override void Unassign(DataStore store, string prefix)
        {
            base.Unassign(store, prefix);
            // Base settings are written first, then ".InnerRadius", which is the key
            // ReadSpecificSettings reads.
            store.miuz(prefix + ".InnerRadius", this.Thickness);
        }

        protected override void InitializeDefaults()
        {
            base.InitializeDefaults();
            // The default inner radius is written to the field after the base defaults, so no
            // clamping against Radius happens here.
            thickness = 20.0;
        }

        public override double MeasureLeft(IElement2 element)
        {
            // Point on the start radial edge, element.X outward from the inner start point.
            // MeasureRight and MeasureBottom do the same on the end edge.
            return this.InnerStartX + element.X * Math.Cos(this.Orientation.oelb - this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureTop(IElement2 element)
        {
            return this.InnerStartY + element.X * Math.Sin(this.Orientation.oelb - this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureRight(IElement2 element)
        {
            return this.InnerEndX + element.X * Math.Cos(this.Orientation.oelb + this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureBottom(IElement2 element)
        {
            return this.InnerEndY + element.X * Math.Sin(this.Orientation.oelb + this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureWidth(IElement2 element)
        {
            // Same as MeasureLeft and MeasureTop but with element.Rotation as the distance;
            // MeasureArea and MeasureDistance are the end-edge versions.
            return this.InnerStartX + element.Rotation * Math.Cos(this.Orientation.oelb - this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureHeight(IElement2 element)
        {
            return this.InnerStartY + element.Rotation * Math.Sin(this.Orientation.oelb - this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureArea(IElement2 element)
        {
            return this.InnerEndX + element.Rotation * Math.Cos(this.Orientation.oelb + this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureDistance(IElement2 element)
        {
            return this.InnerEndY + element.Rotation * Math.Sin(this.Orientation.oelb + this.SweepAngle.oelb / 2.0);
        }

        public override double MeasureAngle(IElement2 element)
        {
            // Point on the orientation axis at radius Thickness + element.X. MeasureRatio and
            // MeasureMinimum use element.Rotation instead.
            return this.CenterX + (element.X + this.Thickness) * this.Orientation.Cosine;
        }

        public override double MeasureWeight(IElement2 element)
        {
            return this.CenterY + (element.X + this.Thickness) * this.Orientation.Sine;
        }

        public override double MeasureRatio(IElement2 element)
        {
            return this.CenterX + (element.Rotation + this.Thickness) * this.Orientation.Cosine;
        }

        public override double MeasureMinimum(IElement2 element)
        {
            return this.CenterY + (element.Rotation + this.Thickness) * this.Orientation.Sine;
        }

        protected override void UpdateHandleAnchor()
        {
            base.UpdateHandleAnchor();
            // Puts the thickness handle on the inner axis point and aligns its orientation with
            // the shape's.
            this.ThicknessHandle.X = this.ThicknessHandleX;
            this.ThicknessHandle.Y = this.ThicknessHandleY;
            this.ThicknessHandle.isResizing = true;
            this.ThicknessHandle.Orientation.oela = this.Orientation.oela;
        }

        protected override void OnHandleDragged(object sender, double x, double y, bool keepSize, PointSnapper snapper, ProjectChangedStage stage)
        {
            // On the first drag event every drag-start value is captured once, whichever handle
            // moves. NaN and IsEmpty act as "not yet captured", so later events in the same drag
            // compare against the original geometry.
            if (double.IsNaN(this.DragStartThickness))
            {
                this.DragStartThickness = this.Thickness;
            }
            if (double.IsNaN(this.DragStartX))
            {
                this.DragStartX = this.CenterX;
            }
            if (double.IsNaN(this.DragStartY))
            {
                this.DragStartY = this.CenterY;
            }
            if (this.DragStartSweep.IsEmpty)
            {
                this.DragStartSweep = this.SweepAngle.alfd();
            }
            if (this.DragStartOrientation.IsEmpty)
            {
                this.DragStartOrientation = this.Orientation.alfd();
            }
            if (double.IsNaN(this.DragStartRadius))
            {
                this.DragStartRadius = this.Radius;
            }
            // Only the thickness handle is handled here; all other handles go to the base class
            // with the drag-start values already set.
            if (sender == this.ThicknessHandle)
            {
                this.DragThickness(x, y, keepSize, snapper, stage);
                return;
            }
            base.OnHandleDragged(sender, x, y, keepSize, snapper, stage);
        }

        private void DragThickness(double x, double y, bool keepSize, PointSnapper snapper, ProjectChangedStage stage)
        {
            // Layout state is captured once per drag, on the first call.
            if (this.dragState == null)
            {
                this.dragState = this.Layout.CaptureState(this);
            }
            // Angle between the pointer direction and the base-point direction, both measured from
            // the centre.
            double num = Math.Atan2(y - this.CenterY, x - this.CenterX) - Math.Atan2(this.BaseY - this.CenterY, this.BaseX - this.CenterX);
            // If the pointer is more than a quarter turn away from the base direction (but less
            // than three quarters), the inner radius collapses. For example, an angle of π sets 0,
            // which the setter clamps to 0.5.
            if ((num > 1.5707963267948966 && num < 4.71238898038469) || (num < -1.5707963267948966 && num > -4.71238898038469))
            {
                this.Thickness = 0.0;
            }
            else
            {
                // Otherwise the inner radius follows the pointer's distance from the centre,
                // capped at Radius - 0.5.
                this.Thickness = Math.Min(this.Radius - 0.5, Math.Sqrt((x - this.CenterX) * (x - this.CenterX) + (y - this.CenterY) * (y - this.CenterY)));
            }
            // The snap offset, measured against both radial edges and the axis segment, is
            // subtracted from the new inner radius.
            this.Thickness -= PointSnapper.Snap(snapper, new Segment[]
            {
                new Segment(this.StartPoint, this.InnerStartPoint),
                new Segment(this.TipPoint, this.Position),
                new Segment(this.EndPoint, this.InnerEndPoint)
            }, true, SizeMode.None);
            if (this.Layout != null)
            {
                this.Layout.Refresh(this, stage);
            }
            if (keepSize)
            {
                // With keepSize, the outer radius shifts opposite to the thickness change. For
                // example, a start of Radius 50 and Thickness 20 with new Thickness 30 gives
                // Radius 40.
                this.Radius = this.DragStartRadius - (this.Thickness - this.DragStartThickness);
            }
            else
            {
                // Without keepSize, the outer radius is restored to its drag-start value.
                this.Radius = this.DragStartRadius;
            }
            this.RaiseZoneChanged(this.ThicknessHandle.GetTarget(), AudienceZoneChangedTypes.Size, stage);
            this.NotifyChanged(AudienceZoneBase.ZoneChangeFlags.XChanged | AudienceZoneBase.ZoneChangeFlags.YChanged | AudienceZoneBase.ZoneChangeFlags.SizeChanged);
        }

        internal override List<DragHandle> CreateHandles()
        {
            List<DragHandle> handles = base.CreateHandles();
            // The thickness handle is appended after the base handles.
            handles.Add(this.ThicknessHandle);
            return handles;
        }

        /// <summary>
        /// Tests a point in polar form about the centre. Its distance must lie between Thickness
        /// and Radius, inclusive.
        /// </summary>
        private bool IsInside(double x, double y)
        {
            double num = x - this.CenterX;
            double num2 = y - this.CenterY;
            double num3 = Math.Sqrt(num * num + num2 * num2);
            double num4 = Math.Atan2(num2, num);
            // The bounds are ordered by the sign of SweepAngle, so num5 <= num6 even for a
            // negative sweep.
            double num5 = (this.SweepAngle.oelb >= 0.0) ? (this.Orientation.oelb - this.SweepAngle.oelb / 2.0) : (this.Orientation.oelb + this.SweepAngle.oelb / 2.0);
            double num6 = (this.SweepAngle.oelb >= 0.0) ? (this.Orientation.oelb + this.SweepAngle.oelb / 2.0) : (this.Orientation.oelb - this.SweepAngle.oelb / 2.0);
            bool flag = num4 >= num5 && num4 <= num6;
            // Atan2 returns values in (-π, π], so the range is also tested shifted by ±2π. For
            // example, with num5 2.64 and num6 3.64, an Atan2 result of -2.94 fails directly but
            // -2.94 + 2π ≈ 3.34 matches.
            bool flag2 = num4 >= num5 + 6.283185307179586 && num4 <= num6 + 6.283185307179586;
            bool flag3 = num4 >= num5 - 6.283185307179586 && num4 <= num6 - 6.283185307179586;
            bool flag4 = flag || flag2 || flag3;
            return num3 >= this.Thickness && num3 <= this.Radius && flag4;
        }
    }
}
