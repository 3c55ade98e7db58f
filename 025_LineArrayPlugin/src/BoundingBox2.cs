using S4.Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Represents a rectangular plane that is made up of its boundaries: Four points that describe the corners.
    /// </summary>
    public class BoundingBox2
    {
        private Point2D bottomLeft;
        public Point2D BottomLeft
        {
            get { return bottomLeft; }
            private set { bottomLeft = value; }
        }
        private Point2D bottomRight;
        public Point2D BottomRight
        {
            get { return bottomRight; }
            private set { bottomRight = value; }
        }
        private Point2D topLeft;
        public Point2D TopLeft
        {
            get { return topLeft; }
            private set { topLeft = value; }
        }
        private Point2D topRight;
        public Point2D TopRight
        {
            get { return topRight; }
            private set { topRight = value; }
        }
        private double bottomCoordinate;
        public double BottomCoordinate
        {
            get { return bottomCoordinate; }
            private set { bottomCoordinate = value; }
        }
        private double leftCoordinate;
        public double LeftCoordinate
        {
            get { return leftCoordinate; }
            private set { leftCoordinate = value; }
        }
        private double topCoordinate;
        public double TopCoordinate
        {
            get { return topCoordinate; }
            private set { topCoordinate = value; }
        }
        private double rightCoordinate;
        public double RightCoordinate
        {
            get { return rightCoordinate; }
            private set { rightCoordinate = value; }
        }
        private double width;
        public double Width
        {
            get { return width; }
            private set { width = value; }
        }
        private double height;
        public double Height
        {
            get { return height; }
            private set { height = value; }
        }

        /// <summary>
        /// Origin (1,2) with opposite corner (4,6) gives width 3 and height 4.
        /// </summary>
        /// <summary>The origin corner (the smallest x and y for a box made from min to max).</summary>
        public Point2D wovw => TopLeft;

        /// <summary>The corner opposite the origin (the largest x and y for a box made from min to max).</summary>
        public Point2D wovx => BottomRight;

        /// <summary>The origin corner (wovw) and its opposite (wovx), as ProjectModel reads them.</summary>
        public Point2D Min => wovw;

        public Point2D Max => wovx;

        public BoundingBox2(Point2D origin, Point2D oppositeCorner)
            : this(origin, oppositeCorner.X - origin.X, oppositeCorner.Y - origin.Y)
        {
        }

        /// <summary>
        /// Y grows downward: origin is the top-left corner and the bottom is origin.Y + height.
        /// With origin (1,2), width 3 and height 4: BottomRight is (4,6), Top 2, Bottom 6, Left 1,
        /// Right 4. Negative sizes are kept as given, so Left and Top are then not the minimum.
        /// </summary>
        public BoundingBox2(Point2D origin, double width, double height)
        {
            TopLeft = origin;
            BottomLeft = origin + new Point2D(0, height);
            TopRight = origin + new Point2D(width, 0);
            BottomRight = origin + new Point2D(width, height);
            Width = width;
            Height = height;
            BottomCoordinate = BottomLeft.Y;
            TopCoordinate = TopLeft.Y;
            LeftCoordinate = BottomLeft.X;
            RightCoordinate = BottomRight.X;
        }
    }
}
