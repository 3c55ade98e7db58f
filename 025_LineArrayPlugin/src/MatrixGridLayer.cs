/*
 * Maintains the matrix grid lines: one horizontal MatrixBar per row and one vertical MatrixBar per
 * column, all drawn in the grid color taken from the dock panel resources. Resize grows or shrinks
 * both bar lists from their ends and re-places the bars it keeps so they reach the new last row
 * and column. It then reports the changes so that GridItems stays in step with the bars.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class MatrixGridLayer : VisuBase
    {
        public MatrixGridLayer(IDockPanel resources)
        {
            Alignment = Axis.None;

            gridColor = resources.GetColor("MatrixEdit_Grid");
            rowBars = new List<MatrixBar>();
            columnBars = new List<MatrixBar>();
            gridItems = new HashSet<ElementVisu>();
        }

        private readonly HashSet<ElementVisu> gridItems;
        public override ICollection<ElementVisu> GridItems => gridItems;

        public override int ZIndex => 1;

        public override Axis Fill => Axis.None;

        public override Axis Stroke => Axis.None;

        public override Axis Hover => Axis.None;

        /// <summary>
        /// Removed bars are announced before they leave gridItems, and added bars only after they
        /// are in it. For Resize(3, 4), the row bars lie at y = 0, -1 and -2 and run from x = -0.5
        /// to 3, while the column bars lie at x = 0 to 3 and run from y = 0.5 down to -2.
        /// </summary>
        public void Resize(int rows, int columns)
        {
            List<ElementVisu> added = new List<ElementVisu>();
            List<ElementVisu> removed = new List<ElementVisu>();

            ResizeRows(rows, columns, added, removed);
            ResizeColumns(rows, columns, added, removed);

            RaiseItemsRemoved(removed);

            foreach (ElementVisu item in removed)
            {
                gridItems.Remove(item);
            }

            foreach (ElementVisu item in added)
            {
                gridItems.Add(item);
            }

            RaiseItemsAdded(added);
        }

        private void ResizeRows(int rows, int columns, List<ElementVisu> added, List<ElementVisu> removed)
        {
            while (rowBars.Count > rows)
            {
                removed.Add(rowBars[rowBars.Count - 1]);
                rowBars.RemoveAt(rowBars.Count - 1);
            }

            // Each kept bar must end at the new last column. Place does nothing for a bar whose
            // position is unchanged, so only bars that are stretched or shortened rebuild their
            // line.
            for (int index = 0; index < rowBars.Count; index++)
            {
                rowBars[index].Place(index, columns - 1);
            }

            while (rowBars.Count < rows)
            {
                int index = rowBars.Count;
                MatrixBar bar = new MatrixBar(index, columns - 1, 1, gridColor, MatrixBar.BarOrientation.Horizontal);
                rowBars.Add(bar);
                added.Add(bar);
            }
        }

        private void ResizeColumns(int rows, int columns, List<ElementVisu> added, List<ElementVisu> removed)
        {
            while (columnBars.Count > columns)
            {
                removed.Add(columnBars[columnBars.Count - 1]);
                columnBars.RemoveAt(columnBars.Count - 1);
            }

            // As with the rows, each kept column bar is extended or shortened so that it ends at
            // the last row.
            for (int index = 0; index < columnBars.Count; index++)
            {
                columnBars[index].Place(rows - 1, index);
            }

            while (columnBars.Count < columns)
            {
                int index = columnBars.Count;
                MatrixBar bar = new MatrixBar(rows - 1, index, 1, gridColor, MatrixBar.BarOrientation.Vertical);
                columnBars.Add(bar);
                added.Add(bar);
            }
        }

        private const int GridZIndex = 1;
        private readonly List<MatrixBar> rowBars;
        private readonly IColorSetting gridColor;
        private readonly List<MatrixBar> columnBars;
    }
}
