// Stand-in for the SourceGrid grid control (not served): a small working grid on a WinForms
// DataGridView. The program fills it cell by cell (Redim, Rows.Insert, grid[row, col] = cell);
// fixed rows become the column headers, the other rows are shown and edited in the
// DataGridView, and an edit runs the cell's controllers' OnEditEnded.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid
{
    public enum GridSelectionMode
    {
        Cell,
        Row,
        Column
    }

    public enum CellOptimizeMode
    {
        None,
        ForRows,
        ForColumns
    }

    public struct Position
    {
        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }
    }

    /// <summary>
    /// A cell at its place in a grid, as controllers and views receive it.
    /// </summary>
    public class CellContext
    {
        public CellContext(Position position, Cells.Cell cell)
        {
            Position = position;
            Cell = cell;
        }

        public Position Position { get; }

        public Cells.Cell Cell { get; }

        public object Value
        {
            get { return Cell == null ? null : Cell.Value; }
        }
    }

    public class ColumnInfo
    {
        private readonly Grid grid;
        private int width = 80;

        internal ColumnInfo(Grid grid)
        {
            this.grid = grid;
        }

        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                grid.UpdateView();
            }
        }
    }

    public class ColumnInfoCollection
    {
        private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

        internal ColumnInfoCollection()
        {
        }

        public ColumnInfo this[int index] => columns[index];

        public int Count => columns.Count;

        internal List<ColumnInfo> Items => columns;
    }

    public class RowInfoCollection
    {
        private readonly Grid grid;

        internal RowInfoCollection(Grid grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// Inserts an empty row before the given index (at the end when index is the count).
        /// </summary>
        public void Insert(int index)
        {
            grid.InsertRow(index);
        }
    }

    public class Grid : UserControl
    {
        private readonly DataGridView view;
        private readonly List<Cells.Cell[]> rows = new List<Cells.Cell[]>();
        private readonly ColumnInfoCollection columns = new ColumnInfoCollection();
        private readonly RowInfoCollection rowInfos;
        private int fixedRows;
        private GridSelectionMode selectionMode = GridSelectionMode.Cell;
        private bool updating;

        public Grid()
        {
            rowInfos = new RowInfoCollection(this);
            view = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                BackgroundColor = SystemColors.Window
            };
            view.CellEndEdit += OnCellEndEdit;
            Controls.Add(view);
        }

        public ColumnInfoCollection Columns => columns;

        public RowInfoCollection Rows => rowInfos;

        /// <summary>
        /// The first rows that hold the column headers.
        /// </summary>
        public int FixedRows
        {
            get { return fixedRows; }
            set
            {
                fixedRows = value;
                UpdateView();
            }
        }

        public bool EnableSort { get; set; }

        public CellOptimizeMode OptimizeMode { get; set; }

        public string ToolTipText { get; set; }

        public GridSelectionMode SelectionMode
        {
            get { return selectionMode; }
            set
            {
                selectionMode = value;
                // Column selection falls back to single-cell selection in this stub, whereas
                // SourceGrid selects whole columns in Column mode.
                view.SelectionMode = value == GridSelectionMode.Row ? DataGridViewSelectionMode.FullRowSelect
                    : value == GridSelectionMode.Column ? DataGridViewSelectionMode.CellSelect
                    : DataGridViewSelectionMode.CellSelect;
            }
        }

        /// <summary>
        /// Write-only in this stub; SourceGrid's grid also reads a cell back through the same
        /// indexer.
        /// </summary>
        public Cells.Cell this[int row, int column]
        {
            set
            {
                rows[row][column] = value;
                UpdateView();
            }
        }

        /// <summary>
        /// Sets the size; rows and columns beyond it are dropped, new ones start empty.
        /// </summary>
        public void Redim(int rowCount, int columnCount)
        {
            while (rows.Count > rowCount)
            {
                rows.RemoveAt(rows.Count - 1);
            }
            while (rows.Count < rowCount)
            {
                rows.Add(new Cells.Cell[columnCount]);
            }
            for (int i = 0; i < rows.Count; i++)
            {
                Cells.Cell[] cells = rows[i];
                Array.Resize(ref cells, columnCount);
                rows[i] = cells;
            }
            while (columns.Items.Count > columnCount)
            {
                columns.Items.RemoveAt(columns.Items.Count - 1);
            }
            while (columns.Items.Count < columnCount)
            {
                columns.Items.Add(new ColumnInfo(this));
            }
            UpdateView();
        }

        internal void InsertRow(int index)
        {
            rows.Insert(index, new Cells.Cell[columns.Count]);
            UpdateView();
        }

        /// <summary>
        /// Shows the cells in the DataGridView: headers from the fixed rows, the other rows as
        /// data, each cell's view prepared for its position.
        /// </summary>
        internal void UpdateView()
        {
            if (updating)
            {
                return;
            }
            updating = true;
            try
            {
                view.Columns.Clear();
                for (int c = 0; c < columns.Count; c++)
                {
                    var column = new DataGridViewTextBoxColumn
                    {
                        Width = columns[c].Width,
                        SortMode = EnableSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable
                    };
                    // Only row 0 gives header text, and the loop below starts after all fixed
                    // rows, so any further fixed rows are never shown; SourceGrid shows every
                    // fixed row frozen at the top.
                    var header = fixedRows > 0 && rows.Count > 0 ? rows[0][c] : null;
                    column.HeaderText = header == null ? string.Empty : header.DisplayText;
                    view.Columns.Add(column);
                }
                view.ColumnHeadersVisible = fixedRows > 0;
                view.Rows.Clear();
                for (int r = fixedRows; r < rows.Count; r++)
                {
                    int index = view.Rows.Add();
                    DataGridViewRow viewRow = view.Rows[index];
                    viewRow.Tag = r;
                    for (int c = 0; c < columns.Count; c++)
                    {
                        ShowCell(viewRow.Cells[c], r, c);
                    }
                }
            }
            finally
            {
                updating = false;
            }
        }

        private void ShowCell(DataGridViewCell viewCell, int row, int column)
        {
            Cells.Cell cell = rows[row][column];
            if (cell == null)
            {
                viewCell.ReadOnly = true;
                return;
            }
            viewCell.Value = cell.DisplayText;
            viewCell.ReadOnly = cell.Editor == null || !cell.IsSelectable;
            if (cell.View != null)
            {
                cell.View.Prepare(new CellContext(new Position(row, column), cell));
                // Only a solid background colour and the text alignment are taken from the view;
                // SourceGrid paints the cell with its whole view, borders and font included.
                var solid = cell.View.Background as DevAge.Drawing.VisualElements.BackgroundSolid;
                if (solid != null)
                {
                    viewCell.Style.BackColor = solid.BackColor;
                }
                viewCell.Style.Alignment = ToAlignment(cell.View.TextAlignment);
            }
        }

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (updating || e.RowIndex < 0)
            {
                return;
            }
            int row = (int)view.Rows[e.RowIndex].Tag;
            Cells.Cell cell = rows[row][e.ColumnIndex];
            if (cell == null || cell.Editor == null)
            {
                return;
            }
            object value;
            string text = Convert.ToString(view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            // Controllers get only OnEditEnded here, and only after a successful parse; SourceGrid
            // also raises value-changing and value-changed events to them.
            if (cell.Editor.TryParse(text, out value))
            {
                cell.Value = value;
                var context = new CellContext(new Position(row, e.ColumnIndex), cell);
                foreach (Cells.Controllers.ControllerBase controller in cell.Controllers)
                {
                    controller.OnEditEnded(context, EventArgs.Empty);
                }
            }
            view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = cell.DisplayText;
        }

        private static DataGridViewContentAlignment ToAlignment(DevAge.Drawing.ContentAlignment alignment)
        {
            switch (alignment)
            {
                case DevAge.Drawing.ContentAlignment.TopLeft: return DataGridViewContentAlignment.TopLeft;
                case DevAge.Drawing.ContentAlignment.TopCenter: return DataGridViewContentAlignment.TopCenter;
                case DevAge.Drawing.ContentAlignment.TopRight: return DataGridViewContentAlignment.TopRight;
                case DevAge.Drawing.ContentAlignment.MiddleCenter: return DataGridViewContentAlignment.MiddleCenter;
                case DevAge.Drawing.ContentAlignment.MiddleRight: return DataGridViewContentAlignment.MiddleRight;
                case DevAge.Drawing.ContentAlignment.BottomLeft: return DataGridViewContentAlignment.BottomLeft;
                case DevAge.Drawing.ContentAlignment.BottomCenter: return DataGridViewContentAlignment.BottomCenter;
                case DevAge.Drawing.ContentAlignment.BottomRight: return DataGridViewContentAlignment.BottomRight;
                default: return DataGridViewContentAlignment.MiddleLeft;
            }
        }
    }
}
