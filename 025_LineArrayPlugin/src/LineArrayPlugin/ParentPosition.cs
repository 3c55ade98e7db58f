using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Where a scene node or visual sits in its parent: a turn about its origin followed by a
    /// shift. ToParent maps a point of the node into the parent, ToLocal back. Anchor, Placement
    /// and Transform are views of the same shift and turn; every change raises Changed.
    /// </summary>
    public class ParentPosition
    {
        private readonly Translation translation;
        private readonly PlacementView view;
        private double angle;

        public ParentPosition()
            : this(null, null)
        {
        }

        internal ParentPosition(Rotation rotation, Translation translation)
        {
            this.angle = rotation == null ? 0.0 : rotation.Angle;
            this.translation = translation ?? new Translation();
            this.translation.Changed += OnChanged;
            this.view = new PlacementView(this);
        }

        /// <summary>Raised after the shift or the turn changed.</summary>
        public event Action Changed;

        /// <summary>The shift, as an object of its own.</summary>
        public Translation Translation => translation;

        /// <summary>The turn (Rotation.Angle, radians counter-clockwise).</summary>
        public PlacementView Rotation => view;

        /// <summary>Shift and turn (Transform.Translation, Transform.Rotation).</summary>
        public PlacementView Transform => view;

        /// <summary>The shift (Placement.Offset).</summary>
        public PlacementView Placement => view;

        /// <summary>The point the node's origin sits on (Anchor.Value).</summary>
        public PlacementView Anchor => view;

        /// <summary>The point the node's origin sits on (Origin.Location).</summary>
        public PlacementView Origin => view;

        /// <summary>Shift (chsv.dqde) and turn (chsv.pvkp).</summary>
        public PlacementView chsv => view;

        public Point2D ToParent(Point2D point) => Turn(point, angle) + translation.Offset;

        public Point2D ToLocal(Point2D point) => Turn(point - translation.Offset, -angle);

        /// <summary>A point of the node where the view draws it: the node's parent is the view.</summary>
        public Point2D ToScreen(Point2D point) => ToParent(point);

        private static Point2D Turn(Point2D point, double radians)
        {
            if (radians == 0.0)
            {
                return point;
            }

            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            return new Point2D(point.X * cos - point.Y * sin, point.X * sin + point.Y * cos);
        }

        private void OnChanged()
        {
            EventHelper.Raise(Changed);
        }

        /// <summary>The shift and turn of a ParentPosition under the names its callers use.</summary>
        public class PlacementView
        {
            private readonly ParentPosition owner;

            internal PlacementView(ParentPosition owner)
            {
                this.owner = owner;
            }

            public Point2D Translation
            {
                get => owner.translation.Offset;
                set => owner.translation.Offset = value;
            }

            public Point2D Offset
            {
                get => Translation;
                set => Translation = value;
            }

            public Point2D Value
            {
                get => Translation;
                set => Translation = value;
            }

            public Point2D Location
            {
                get => Translation;
                set => Translation = value;
            }

            public Point2D dqde
            {
                get => Translation;
                set => Translation = value;
            }

            public double Rotation
            {
                get => owner.angle;
                set
                {
                    if (owner.angle == value)
                    {
                        return;
                    }

                    owner.angle = value;
                    owner.OnChanged();
                }
            }

            public double Angle
            {
                get => Rotation;
                set => Rotation = value;
            }

            public double pvkp
            {
                get => Rotation;
                set => Rotation = value;
            }
        }
    }

    /// <summary>
    /// A shift in the plane. Setting Offset (or Origin, the same) to a new value raises Changed.
    /// </summary>
    public class Translation
    {
        private Point2D offset;

        public Translation()
        {
        }

        public Translation(Point2D offset)
        {
            this.offset = offset;
        }

        public event Action Changed;

        public Point2D Offset
        {
            get => offset;
            set
            {
                if (offset.X == value.X && offset.Y == value.Y)
                {
                    return;
                }

                offset = value;
                EventHelper.Raise(Changed);
            }
        }

        public Point2D Origin
        {
            get => Offset;
            set => Offset = value;
        }

        public Point2D Apply(Point2D point) => point + offset;
    }
}
