using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// One audience area of a zone's profile: a sloped strip across the zone from a start
    /// distance X (at height Y above the zone's floor) to an end distance Rotation (at height
    /// Scale), whose listeners' ears stand Weight above it (the project's sitting, standing or
    /// custom ear height, as Alignment says). A locked area ends where the zone ends. Its corners
    /// in the plan come from the zone (Left/Top and Right/Bottom at the start, MinX/MinY and
    /// MaxX/MaxY at the end; Margin/Padding and Spacing/Baseline the middle of each edge); they
    /// are kept until the area or the zone changes (Reflow, Flush).
    /// </summary>
    internal class ProfileLine : IElement2
    {
        private readonly AudienceZoneBase zone;
        private readonly FrameInfo content = new FrameInfo();
        private readonly System.Collections.Generic.List<ReceiverModel> strokes = new System.Collections.Generic.List<ReceiverModel>();
        private PointF[] corners;
        private double start;
        private double end;
        private double startHeight;
        private double endHeight;

        /// <summary>
        /// An area from start to end distance, rising from startHeight to endHeight; its ears
        /// follow the project's ear height of the alignment.
        /// </summary>
        public ProfileLine(AudienceZoneBase zone, string name, double start, double end, double startHeight, double endHeight, Alignment3 alignment, bool locked)
        {
            this.zone = zone;
            Id = Guid.NewGuid();
            Label = name;
            this.start = start;
            this.end = end;
            this.startHeight = startHeight;
            this.endHeight = endHeight;
            Alignment = alignment;
            IsLocked = locked;
            Weight = EarHeightOf(alignment);
        }

        /// <summary>The area saved under prefix by Unassign.</summary>
        public ProfileLine(SourceTarget store, string prefix, AudienceZoneBase zone)
            : this(zone, store.Read(prefix + ".Label", ""), store.Read(prefix + ".Start", 0.0), store.Read(prefix + ".End", 0.0),
                   store.Read(prefix + ".StartHeight", 0.0), store.Read(prefix + ".EndHeight", 0.0),
                   (Alignment3)store.Read(prefix + ".EarHeightType", (int)Alignment3.Default), store.Read(prefix + ".Locked", false))
        {
            Guid id;
            if (Guid.TryParse(store.Read(prefix + ".Id", ""), out id))
            {
                Id = id;
            }
            Weight = store.Read(prefix + ".EarHeight", Weight);
        }

        public Guid Id { get; private set; }

        public FrameInfo Content => content;

        public FrameInfo xpxm => content;

        public string Label { get; set; }

        /// <summary>
        /// The receivers the area holds (anchored to it and not in the project's receiver list);
        /// the project's list takes them back when the area's zone goes.
        /// </summary>
        public System.Collections.Generic.List<ReceiverModel> Strokes => strokes;

        /// <summary>The zone the area belongs to.</summary>
        public object Shape => zone;

        public double X
        {
            get { return start; }
            set { start = value; Flush(); }
        }

        public double Y
        {
            get { return startHeight; }
            set { startHeight = value; }
        }

        public double Rotation
        {
            get { return end; }
            // A locked area ends within the zone's depth, also when the zone hands it its radius
            // (ApplyRadiusToLockedElements), which is an annulus's outer radius.
            set { end = IsLocked ? Math.Min(value, zone.Size) : value; Flush(); }
        }

        public double Scale
        {
            get { return endHeight; }
            set { endHeight = value; }
        }

        public bool IsLocked { get; private set; }

        public Alignment3 Alignment { get; set; }

        public double Weight { get; set; }

        public double Left => Corners[0].X;

        public double Top => Corners[0].Y;

        public double Right => Corners[1].X;

        public double Bottom => Corners[1].Y;

        public double MinX => Corners[2].X;

        public double MinY => Corners[2].Y;

        public double MaxX => Corners[3].X;

        public double MaxY => Corners[3].Y;

        public double Margin => Corners[4].X;

        public double Padding => Corners[4].Y;

        public double Spacing => Corners[5].X;

        public double Baseline => Corners[5].Y;

        /// <summary>How far the area reaches along the zone.</summary>
        public double Opacity => Math.Abs(end - start);

        /// <summary>
        /// The start corners, the end corners and the middles of the start and end edges.
        /// </summary>
        private PointF[] Corners
        {
            get
            {
                if (corners == null)
                {
                    corners = new[]
                    {
                        Point(zone.MeasureLeft(this), zone.MeasureTop(this)),
                        Point(zone.MeasureRight(this), zone.MeasureBottom(this)),
                        Point(zone.MeasureWidth(this), zone.MeasureHeight(this)),
                        Point(zone.MeasureArea(this), zone.MeasureDistance(this)),
                        Point(zone.MeasureAngle(this), zone.MeasureWeight(this)),
                        Point(zone.MeasureRatio(this), zone.MeasureMinimum(this)),
                    };
                }
                return corners;
            }
        }

        /// <summary>
        /// The height of the area's floor at the model point: from Y at the start to Scale at the
        /// end, by how far along the zone the point lies (held to the area with clamp).
        /// </summary>
        public double Distance(double x, double y, bool clamp)
        {
            double t = Along(x, y);
            if (clamp)
            {
                t = Math.Max(0.0, Math.Min(1.0, t));
            }
            return startHeight + (endHeight - startHeight) * t;
        }

        /// <summary>
        /// Whether the model point lies on the area, or no farther than tolerance from it. In an
        /// arc zone the area's distances are taken from the inner arc (an annulus's Thickness, 0
        /// for a plain arc), as the zone measures them.
        /// </summary>
        public bool Intersects(double x, double y, double tolerance)
        {
            var arc = zone as ArcShape;
            if (arc != null)
            {
                double dx = x - arc.CenterX, dy = y - arc.CenterY;
                double radius = Math.Sqrt(dx * dx + dy * dy);
                double along = radius - arc.Thickness;
                if (along < Math.Min(start, end) - tolerance || along > Math.Max(start, end) + tolerance)
                {
                    return false;
                }
                double turn = Math.Atan2(dy, dx) - arc.Orientation.Radians;
                turn = Math.Atan2(Math.Sin(turn), Math.Cos(turn));
                double slack = radius > 0.0 ? tolerance / radius : Math.PI;
                return Math.Abs(turn) <= arc.SweepAngle.Radians / 2.0 + slack;
            }

            PointF point = Point(x, y);
            PointF[] outline = { Corners[0], Corners[1], Corners[3], Corners[2] };
            if (GeometryMath.IsInsidePolygon(point, outline))
            {
                return true;
            }
            return tolerance > 0.0 && Enumerable.Range(0, outline.Length)
                .Any(i => GeometryMath.DistanceToSegment(point, outline[i], outline[(i + 1) % outline.Length]) <= tolerance);
        }

        /// <summary>
        /// Keeps the area within the zone's depth (Size: an annulus's band, the radius of every
        /// other zone); a locked area ends where the zone ends.
        /// </summary>
        public void Reflow()
        {
            double depth = zone.Size;
            if (IsLocked)
            {
                end = depth;
            }
            start = Math.Max(0.0, Math.Min(depth, start));
            end = Math.Max(0.0, Math.Min(depth, end));
            Flush();
        }

        /// <summary>Forgets the corners, so they are taken from the zone again.</summary>
        public void Flush()
        {
            corners = null;
        }

        /// <summary>
        /// Takes the area out of its zone: the receivers it held go back to the project, and the
        /// project's receivers anchored to it are let go.
        /// </summary>
        public void Contains(IDocumentContext document)
        {
            zone.Layout.Remove(this);
            foreach (ReceiverModel receiver in strokes.ToList())
            {
                document.AddStroke(receiver);
            }
            foreach (ReceiverModel receiver in document.StrokeSet.qlit.Where(r => r.Anchor == this))
            {
                receiver.Anchor = null;
            }
        }

        public void Unassign(DataStore store, string prefix)
        {
            store.Write(prefix + ".Id", Id.ToString());
            store.Write(prefix + ".Label", Label ?? "");
            store.Write(prefix + ".Start", start);
            store.Write(prefix + ".End", end);
            store.Write(prefix + ".StartHeight", startHeight);
            store.Write(prefix + ".EndHeight", endHeight);
            store.Write(prefix + ".EarHeightType", (int)Alignment);
            store.Write(prefix + ".EarHeight", Weight);
            store.Write(prefix + ".Locked", IsLocked);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0} ({1:0.00} - {2:0.00})", Label, start, end);
        }

        /// <summary>
        /// How far along the area the point lies: 0 at its start, 1 at its end (in an arc zone the
        /// distance from an annulus's inner arc or a plain arc's centre, along the zone's axis
        /// otherwise).
        /// </summary>
        private double Along(double x, double y)
        {
            if (end == start)
            {
                return 0.0;
            }
            var arc = zone as ArcShape;
            if (arc != null)
            {
                double dx = x - arc.CenterX, dy = y - arc.CenterY;
                return (Math.Sqrt(dx * dx + dy * dy) - arc.Thickness - start) / (end - start);
            }
            PointF from = Corners[4], to = Corners[5];
            double ax = to.X - from.X, ay = to.Y - from.Y;
            double lengthSquared = ax * ax + ay * ay;
            return lengthSquared == 0.0 ? 0.0 : ((x - from.X) * ax + (y - from.Y) * ay) / lengthSquared;
        }

        /// <summary>The project's ear height of the kind (sitting, standing, custom).</summary>
        private static double EarHeightOf(Alignment3 alignment)
        {
            ProjectModel project = ProjectModel.Current;
            if (project == null)
            {
                return 0.0;
            }
            switch (alignment)
            {
                case Alignment3.Center:
                    return project.OffsetX;
                case Alignment3.Right:
                    return project.OffsetY;
                default:
                    return project.Zoom;
            }
        }

        private static PointF Point(double x, double y)
        {
            return new PointF((float)x, (float)y);
        }
    }
}
