/*
 * ReportTableWriter wraps a report-model table together with a grid of cell writers, one per
 * position, all created up front by the cell factory. Callers fill cells through Cell and may set
 * a fixed width or even spacing. Configure then applies the layout and calls Write on every cell,
 * and only after that does GetTable return the table.
 */
namespace LineArrayPlugin
{
    using S4.Plugin.Report;

    internal class ReportTableWriter : ITableWriterCell, S4.Plugin.Report.ITable
    {
        private readonly TableModel        table;
        private readonly ICellFactory      cellFactory;
        private          bool              configured;
        private ICellWriter[,] cells;
        private          double?           width;
        private          bool              evenlySpaced;

        public ReportTableWriter(int rows, int columns, S4.Report.IElementFactory elementFactory, ICellFactory cellFactory)
        {
            Guard.NotNull(elementFactory, "tableFactory");
            Guard.NotNull(cellFactory, "cellBuilderFactory");
            this.cellFactory = cellFactory;
            this.table = elementFactory.CreateTable(rows, columns);
            this.CreateCells(rows, columns);
        }

        public void ForceEvenlySpacedColumns()
        {
            this.evenlySpaced = true;
        }

        public void SetWidth(double width)
        {
            this.width = width;
        }

        public ICell Cell(int row, int column)
        {
            // There is no check beyond the array itself; a position out of range throws
            // IndexOutOfRangeException.
            return this.cells[row, column];
        }

        public TableModel GetTable()
        {
            if (!this.configured)
            {
                // Enforces the call order, so the table is never returned before its cells have
                // been written.
                throw new System.InvalidOperationException("Call to configure needed before getting table");
            }

            return this.table;
        }

        public void Configure()
        {
            // A width set through SetWidth selects fixed layout; without one, the layout is
            // automatic.
            if (this.width.HasValue)
            {
                this.table.WidthMode = TableLayout.Fixed;
                this.table.Width = this.width.Value;
            }
            else
            {
                this.table.WidthMode = TableLayout.Auto;
            }

            this.table.EvenlySpacedColumns = this.evenlySpaced;

            var cells = this.cells;
            // Upper bounds are inclusive, hence the <= loops; a 3 by 2 grid runs rows 0 to 2 and
            // columns 0 to 1.
            var rowMax = cells.GetUpperBound(dimension: 0);
            var columnMax = cells.GetUpperBound(dimension: 1);

            for (var rowIndex = cells.GetLowerBound(dimension: 0); rowIndex <= rowMax; rowIndex++)
            {
                for (var columnIndex = cells.GetLowerBound(dimension: 1); columnIndex <= columnMax; columnIndex++)
                {
                    cells[rowIndex, columnIndex].Write();
                }
            }

            // Set only after every cell has been written, so a Write that throws leaves GetTable
            // blocked.
            this.configured = true;
        }

        private void CreateCells(int rows, int columns)
        {
            this.cells = new ICellWriter[rows, columns];

            for (var rowIndex = 0; rowIndex < rows; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < columns; columnIndex++)
                {
                    this.cells[rowIndex, columnIndex] = this.cellFactory.CreateCell(rowIndex, columnIndex, this.table);
                }
            }
        }
    }
}
