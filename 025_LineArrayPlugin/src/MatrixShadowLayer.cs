using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// Four shaded strips 0.15 wide around the highlighted crossing. Two run beside the column line
    /// from the top edge (y 0.5) down to the crossing, and two beside the row line from the left
    /// edge (x -0.5) across to it.
    /// </summary>
    internal class MatrixShadowLayer : VisuBase
    {
        public MatrixShadowLayer(MatrixSelection selection, IDockPanel resources)
        {
            lightColor = resources.GetColor("MatrixEdit_ShadowLight");
            darkColor = resources.GetColor("MatrixEdit_ShadowDark");

            // This should always be positioned at the origin, since it acts as a cursor indicator
            Alignment = Axis.None;

            this.selection = selection;
            // Placeholders give the list its four slots, since the Update methods assign by index
            // 0 to 3.
            List<IShapePath> meow = new List<IShapePath>();
            meow.Add(CreateShadow(Point2D.Origin(), Point2D.Origin(), Point2D.Origin(), Point2D.Origin()));
            meow.Add(CreateShadow(Point2D.Origin(), Point2D.Origin(), Point2D.Origin(), Point2D.Origin()));
            meow.Add(CreateShadow(Point2D.Origin(), Point2D.Origin(), Point2D.Origin(), Point2D.Origin()));
            meow.Add(CreateShadow(Point2D.Origin(), Point2D.Origin(), Point2D.Origin(), Point2D.Origin()));
            shadows = meow;
            UpdateRightShadow();
            UpdateLeftShadow();
            UpdateUpperShadow();
            UpdateLowerShadow();

            this.selection.Changed += OnSelectionChanged;
        }

        // Displaying parameters are defined in this method
        private void UpdateVisibility()
        {
            // By default, the representation is invisible
            IsVisible = selection.IsSelected;
        }

        public override ICollection<IShapePath> Paths => shadows;

        public override Axis Fill => Axis.None;

        public override Axis Stroke => Axis.None;

        public override Axis Hover => Axis.None;

        // Defines the point in the top left corner of the representation
        private Point2D TopLeft => new Point2D(selection.Column, -selection.Row);

        // Defines the point in the bottom left corner of the representation
        private Point2D BottomLeft => new Point2D(-0.5, -selection.Row);

        // Defines the point in the top right corner of the representation
        private Point2D TopRight => new Point2D(selection.Column, 0.5);

        // Defines how long a shadow is. Its width is responsively defined
        private Point2D ShadowX => new Point2D(ShadowLength, 0);
        private Point2D ShadowY => new Point2D(0, ShadowLength);

        // Defines the left shadow
        private void UpdateLeftShadow()
        {
            // For row 2 and column 3 this gives (3,-2), (3.15,-2.15), (3.15,0.5), (3,0.5), a strip
            // just right of the column line.
            shadows[0] = CreateShadow(TopLeft, TopLeft + ShadowX - ShadowY, TopRight + ShadowX, TopRight);
        }

        // Defines the right shadow
        private void UpdateRightShadow()
        {
            shadows[1] = CreateShadow(TopLeft, TopLeft - ShadowX + ShadowY, TopRight - ShadowX, TopRight);
        }

        // Defines the below shadow
        private void UpdateLowerShadow()
        {
            // The strips along the row line offset by ShadowY, so they lie just above or below y =
            // -row.
            shadows[2] = CreateShadow(TopLeft, TopLeft - ShadowX + ShadowY, BottomLeft + ShadowY, BottomLeft);
        }

        // Defines the upper shadow
        private void UpdateUpperShadow()
        {
            shadows[3] = CreateShadow(TopLeft, TopLeft + ShadowX - ShadowY, BottomLeft - ShadowY, BottomLeft);
        }

        // Called when the representation shadow moved, default parameters updated
        private void OnSelectionChanged()
        {
            // All four strips are rebuilt on each change. When the highlight ends they stay at the
            // last crossing and are only hidden.
            UpdateRightShadow(); UpdateLeftShadow(); UpdateUpperShadow(); UpdateLowerShadow();
            Invalidate();
            UpdateVisibility();
        }

        // Creates a shadow in this form
        private ShadedPolygon CreateShadow(params Point2D[] points)
        {
            PointList meow = new PointList(points);
            // One colour per vertex in point order. The two points on the grid line are dark and
            // the two offset points light.
            List<IColorSetting> meow2 = new List<IColorSetting> { darkColor, lightColor, lightColor, darkColor };

            return new ShadedPolygon(meow, meow2);
        }

        // Constants
        private const double ShadowLength = 0.15;
        private const double HalfCell = 0.5;

        // Defines the dark and the light color shades
        private readonly IColorSetting lightColor;
        private readonly IColorSetting darkColor;

        // The manager for the cursor representation
        private readonly MatrixSelection selection;

        // List of all 4 shadows
        private readonly List<IShapePath> shadows;
    }
}
