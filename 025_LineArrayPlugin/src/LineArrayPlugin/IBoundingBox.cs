using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A rectangle of a view's model plane that can change (the visible or editable section): its
    /// lower-left (Min, siwj) and upper-right (Max, siwk) corners, and an event when they moved.
    /// </summary>
    internal interface IBoundingBox
    {
        Point2D Min { get; }

        Point2D Max { get; }

        /// <summary>Where the section starts (its lower-left corner, Min).</summary>
        Point2D Location { get; }

        Point2D siwj { get; }

        Point2D siwk { get; }

        event Action Changed;

        event Action vdjl;
    }

    /// <summary>
    /// A section of a view's model plane that its owner moves and resizes (SetBounds, uudi, or a
    /// corner at a time); every change raises Changed.
    /// </summary>
    internal class Rectangle2 : IBoundingBox
    {
        private Point2D min;
        private Point2D max;

        public Rectangle2(Point2D min, Point2D max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>A copy of another section's corners (it does not follow that section).</summary>
        public Rectangle2(IBoundingBox source)
            : this(source.Min, source.Max)
        {
        }

        public event Action Changed;

        public event Action vdjl
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }

        public Point2D Min => min;

        public Point2D Max => max;

        public Point2D Minimum => min;

        public Point2D Location => min;

        public Point2D Maximum => max;

        public Point2D siwj
        {
            get => min;
            set => SetBounds(value, max);
        }

        public Point2D siwk
        {
            get => max;
            set => SetBounds(min, value);
        }

        public double Width => max.X - min.X;

        public double Height => max.Y - min.Y;

        /// <summary>The height (as 005's PathData names it).</summary>
        public double lwbr => Height;

        public void SetBounds(Point2D newMin, Point2D newMax)
        {
            if (Same(min, newMin) && Same(max, newMax))
            {
                return;
            }

            min = newMin;
            max = newMax;
            EventHelper.Raise(Changed);
        }

        public void uudi(Point2D newMin, Point2D newMax) => SetBounds(newMin, newMax);

        /// <summary>Grows the section just enough to cover the point.</summary>
        public void Include(Point2D point)
        {
            SetBounds(new Point2D(Math.Min(min.X, point.X), Math.Min(min.Y, point.Y)),
                new Point2D(Math.Max(max.X, point.X), Math.Max(max.Y, point.Y)));
        }

        private static bool Same(Point2D a, Point2D b) => a.X == b.X && a.Y == b.Y;
    }
}
