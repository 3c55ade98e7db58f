/*
 * Draws the highlight marker for one cell: a MatrixRingLayer around the cell plus a horizontal and
 * a vertical MatrixBar. All three share one color and one z-index and are exposed together as
 * Children.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class MatrixHighlightLayer : VisuBase
    {
        public MatrixHighlightLayer(int row, int column, int zIndex, IColorSetting color)
        {
            Alignment = Axis.None;

            this.zIndex = zIndex;

            items = new List<ElementVisu>();
            ring = new MatrixRingLayer(row, column, zIndex, color);
            rowBar = new MatrixBar(row, column, zIndex, color, MatrixBar.BarOrientation.Horizontal);
            columnBar = new MatrixBar(row, column, zIndex, color, MatrixBar.BarOrientation.Vertical);

            items.Add(ring);
            items.Add(rowBar);
            items.Add(columnBar);
        }

        private readonly List<ElementVisu> items;
        private readonly MatrixBar rowBar;
        private readonly MatrixRingLayer ring;
        private readonly int zIndex;
        private readonly MatrixBar columnBar;

        public override ICollection<ElementVisu> Children => items;

        public override int ZIndex => zIndex;

        public override Axis Fill => Axis.None;

        public override Axis Stroke => Axis.None;

        public override Axis Hover => Axis.None;

        /// <summary>
        /// Forwards the new cell to all three children, and each child skips its rebuild when it is
        /// already there. For row 2, column 3, the ring centers on (3, -2) and the bars run from
        /// (-0.5, -2) and from (3, 0.5) to that point.
        /// </summary>
        public void Move(int row, int column)
        {
            ring.MoveTo(row, column);
            rowBar.Place(row, column);
            columnBar.Place(row, column);
        }
    }
}
