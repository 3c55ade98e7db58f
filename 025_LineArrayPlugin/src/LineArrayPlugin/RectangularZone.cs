using System;
using System.Drawing;

namespace LineArrayPlugin
{
    /// <summary>
    /// A rectangular audience zone: a trapezoid whose near and far sides are always equally wide
    /// (setting either side's width sets both).
    /// </summary>
    internal class RectangularZone : TrapezoidZone
    {
        public RectangularZone()
        {
        }

        public RectangularZone(double x, double y, double depth, double width, Angle2 rotation)
            : base(x, y, depth, width, width, rotation)
        {
        }

        public override double SideALength
        {
            get { return base.SideALength; }
            set
            {
                base.SideALength = value;
                base.SideBLength = value;
            }
        }

        public override double SideBLength
        {
            get { return base.SideBLength; }
            set
            {
                base.SideALength = value;
                base.SideBLength = value;
            }
        }

        public override string GetDisplayName()
        {
            return "Rectangle";
        }

        public override object Clone()
        {
            RectangularZone clone = new RectangularZone(X, Y, Radius, SideALength, Rotation.Normalize());
            Layout.AddClone(clone);
            return clone;
        }

        /// <summary>
        /// The dragged rectangle itself; constrained, a square as deep as the drag is long.
        /// </summary>
        public override void BuildFromDragPoints(PointF start, PointF end, PointSnapper snapper, bool constrain)
        {
            Rotation = new Angle2(end.X >= start.X ? 0.0 : 180.0);
            Radius = Math.Abs(end.X - start.X);
            Radius += PointSnapper.Snap(snapper, new Segment[] { RightEdge }, SizeMode.None);
            SideALength = constrain ? Radius : Math.Abs(end.Y - start.Y);
            X = start.X + Rotation.Cos * Radius / 2.0;
            Y = (start.Y + end.Y) / 2.0;
        }

        protected override void InitializeDefaults()
        {
            base.InitializeDefaults();
            SideALength = 20.0;
        }
    }
}
