/*
 * Collects one table cell's content, alignment, format and join counts through chainable setters.
 * Write then puts them into the shared TableModel at the cell's fixed row and column. Format and
 * alignment are translated into report-model values through the two lookup dictionaries. Nothing
 * reaches the table until Write runs.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using S4.Plugin.Report;
    using CellType = S4.Report.ReportModel.CellType;

    internal class ReportCell : ICellWriter, ICell
    {
        /// <summary>
        /// Maps each plugin alignment to the matching report border-style value.
        /// </summary>
        private readonly Dictionary<Alignment,  BorderStyle2> alignments = new Dictionary<Alignment,  BorderStyle2>
            {
                { Alignment.Right,   BorderStyle2.Right   },
                { Alignment.Center,  BorderStyle2.Center  },
                { Alignment.Left,    BorderStyle2.Left    },
                { Alignment.Justify, BorderStyle2.Justify },
            };
        /// <summary>
        /// Number and DateTime both map to Strikethrough, and Date maps to Italic. A format missing
        /// from this map makes Write throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<CellFormat, CellType> formats = new Dictionary<CellFormat, CellType>
            {
                { CellFormat.Number,   CellType.Strikethrough },
                { CellFormat.Text,     CellType.None          },
                { CellFormat.Date,     CellType.Italic        },
                { CellFormat.DateTime, CellType.Strikethrough },
                { CellFormat.Bold,     CellType.Bold          },
                { CellFormat.Title,    CellType.Highlighted   },
                { CellFormat.Raw,      CellType.Underline     },
            };
        private readonly TableModel table;

        private readonly int        row;
        private readonly int        column;
        /// <summary>
        /// Defaults to an empty string, so a cell that is never set writes empty text rather than
        /// null.
        /// </summary>
        private          string     content = "";
        private          Alignment? alignment;
        /// <summary>
        /// An unset format is the enum's zero value, which must be a key in formats or Write
        /// throws.
        /// </summary>
        private          CellFormat format;
        /// <summary>
        /// The join counts are copied unchanged into the cell style and are 0 when never set.
        /// </summary>
        private          int        joinRight;
        private          int        joinDown;

        public ReportCell(int row, int column, TableModel table)
        {
            // Row and column are not range-checked here; a bad position only shows up when Write
            // touches the table.
            Guard.NotNull(table, "table");
            this.column = column;
            this.row = row;
            this.table = table;
        }

        public ICell SetContent(string content)
        {
            this.content = content;
            return this;
        }

        public ICell SetAlignment(Alignment alignment)
        {
            this.alignment = alignment;
            return this;
        }

        public ICell SetFormat(CellFormat format)
        {
            this.format = format;
            return this;
        }

        public ICell SetJoinRight(int count)
        {
            this.joinRight = count;
            return this;
        }

        public ICell SetJoinDown(int count)
        {
            this.joinDown = count;
            return this;
        }

        /// <summary>
        /// Text is written before the style. ReportTableWriter.Configure calls this for every cell.
        /// </summary>
        public void Write()
        {
            this.table.SetText(this.row, this.column, new TableCellText(this.content));
            var cellInfo = new TableCellStyle(this.formats[this.format]);
            // Alignment is applied only when it was set; otherwise the style keeps its own
            // default.
            if (this.alignment.HasValue)
            {
                cellInfo.Alignment = this.alignments[this.alignment.Value];
            }

            cellInfo.JoinRight = this.joinRight;
            cellInfo.JoinDown = this.joinDown;

            // The style is rebuilt from the current fields on every Write call.
            this.table.SetStyle(this.row, this.column, cellInfo);
        }
    }
}
