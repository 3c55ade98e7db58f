/*
 * Draws a ring marker that is built once as a 30-point polygon of radius 0.2 around the origin.
 * Moving the marker only changes its placement offset, so the points are never rebuilt.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class MatrixRingLayer : VisuBase
    {
        public MatrixRingLayer(int row, int column, int zIndex, IColorSetting color)
        {
            Alignment = Axis.None;

            this.zIndex = zIndex;
            this.row = row;
            this.column = column;

            List<Point2D> radius = new List<Point2D>();
            // The loop index cos times 2π / SegmentCount gives the angle sin in radians. The first
            // point is (0, 0.2), and the last point lies one 12-degree step short of it.
            for (int cos = 0; cos < SegmentCount; cos++)
            {
                double sin = cos * (2 * Math.PI / SegmentCount);
                radius.Add(new Point2D(0.2 * Math.Sin(sin), 0.2 * Math.Cos(sin)));
            }

            rings = new List<Visu2> { new ColorizedVisu(color, new PointList(radius)) };

            UpdatePosition();
        }

        public override int ZIndex => zIndex;

        public override ICollection<Visu2> RingItems => rings;

        public override Axis Fill => Axis.None;

        public override Axis Stroke => Axis.None;

        public override Axis Hover => Axis.None;

        // Updates the position of the indicator
        public void MoveTo(int row, int column)
        {
            // An unchanged cell returns early, so no offset update is made.
            if (this.row == row && this.column == column)
            {
                return;
            }

            this.row = row;
            this.column = column;

            UpdatePosition();
        }

        // Displays the indicator at the according position
        private void UpdatePosition()
        {
            Placement.Transform.Offset = GetPosition();
        }

        // This method is required to define whether the row or the column is minus or plus
        private Point2D GetPosition()
        {
            // Rows are negated so that row 0 sits at y = 0 and later rows go downward, matching
            // the grid bars. For row 2, column 3, the ring centers on (3, -2).
            return new Point2D(column, -row);
        }

        private readonly List<Visu2> rings;
        private readonly int zIndex;
        private int row;
        private int column;

        // Constants
        private const double IndicatorSize = 0.4;
        private const int SegmentCount = 30;
    }
}
