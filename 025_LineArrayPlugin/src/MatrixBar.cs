using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// A straight line from the top or left edge of the grid to one crossing, used both for grid
    /// lines and for the highlight bars.
    /// </summary>
    internal class MatrixBar : VisuBase
    {
        public MatrixBar(int row, int column, int zIndex, IColorSetting color, BarOrientation orientation)
        {
            this.color = color;
            Alignment = Axis.None;

            this.orientation = orientation;
            this.row = row;
            this.column = column;
            this.zIndex = zIndex;

            UpdateLine();
        }

        public void Place(int row, int column)
        {
            // An unchanged position skips rebuilding the shape.
            if (this.row == row && this.column == column)
            {
                return;
            }

            this.row = row;
            this.column = column;

            UpdateLine();
        }

        // Updates the line to be drawn, which is dependent on its row or column representation
        private void UpdateLine()
        {
            // A new line and a new shape list are built on every change, followed by Invalidate so
            // the new geometry gets drawn.
            line = new OutlineVisu(new List<Point2D> { GetStartPoint(), GetEndPoint() }, color, LineWidth, FillMode.None, LineCap.Round);
            shapes = new List<Shape> { line };

            Invalidate();
        }

        // This method defines the first point, which is again dependant on row or column
        private Point2D GetStartPoint()
        {
            if (orientation == BarOrientation.Horizontal)
            {
                // Horizontal bars start at the left edge x -0.5. For row 2 and column 3 they run
                // from (-0.5,-2) to (3,-2), and vertical bars from (3,0.5) to (3,-2).
                return new Point2D(-0.5, -row);
            }

            return new Point2D(column, 0.5);
        }

        // This method defines the second point, which is just dependant on the index
        private Point2D GetEndPoint()
        {
            // Both orientations end at the crossing itself.
            return new Point2D(column, -row);
        }

        // The manager for how to represent the line
        private IColorSetting color;

        // The defining properties to build its canvas representation
        public override int ZIndex => zIndex;

        // This line has one representation
        private ICollection<Shape> shapes;
        public override ICollection<Shape> BarItems => shapes;

        public override Axis Fill => Axis.None;

        public override Axis Stroke => Axis.None;

        public override Axis Hover => Axis.None;

        // This line either is belonging to a row or to a column
        private readonly BarOrientation orientation;

        // The index of either the row or the column
        private int row;
        private int column;

        // The line representing a line, either belonging to a row or to a column. Each level
        // of an audio system is inside of each row and each optional speaker is inside of a column
        private OutlineVisu line;

        // Fields

        // Constants
        private const double LineWidth = 0.1;

        // The layer of this line
        private readonly int zIndex;

        // This enumeration defines if the line is belonging to a row or a column
        public enum BarOrientation
        {
            Horizontal,
            Vertical,
        }
    }
}
