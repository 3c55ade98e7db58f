/*
 * Holds what every format writer shares. It reads the header and footer texts and font sizes from
 * the settings, and maps a table cell's style to bold, italic, underline, strikethrough, alignment
 * and frame. It also resolves cell spans: CoveredCells marks the cells hidden under a span, and
 * Owner uses that map to find the cell a hidden one belongs to. ImageBytes encodes an image for
 * writers that embed bytes.
 */
namespace S4.Report
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using S4.Report.ReportModel;

    /// <summary>
    /// What the format writers share: how a cell style reads (bold, italic, alignment, frame,
    /// spans) and images as PNG or JPEG bytes.
    /// </summary>
    internal abstract class ReportWriterBase
    {
        protected ReportWriterBase(ReportSettings settings)
        {
            this.Settings = settings;
        }

        protected ReportSettings Settings { get; private set; }

        protected string LeftHeader
        {
            // An unset header or footer part yields an empty string, so writers never see null
            // here.
            get { return this.Settings.layp.fsbi.aagy != null ? this.Settings.layp.fsbi.aagy.Text : ""; }
        }

        protected string RightHeader
        {
            get { return this.Settings.layp.fsbi.aagz != null ? this.Settings.layp.fsbi.aagz.Text : ""; }
        }

        protected string Footer
        {
            get { return this.Settings.layp.fsbj.aagx != null ? this.Settings.layp.fsbj.aagx.Text : ""; }
        }

        protected float FontSize(TextType type)
        {
            ReportTextStyle style;
            // Falls back to 10 points when the type has no entry or its awxy is zero or negative.
            return this.Settings.layp.TextStyles.TryGetValue(type, out style) && style.awxy > 0 ? style.awxy : 10f;
        }

        protected static bool IsBold(TableCellStyle style)
        {
            if (style == null)
            {
                return false;
            }

            switch (style.CellType)
            {
                case CellType.Bold:
                case CellType.Heading:
                case CellType.Head:
                case CellType.Header:
                case CellType.OuterRowHeader:
                    return true;
                default:
                    // Any other cell type is still bold when its alignment value is Bold.
                    return style.Alignment == BorderStyle2.Bold;
            }
        }

        protected static bool IsItalic(TableCellStyle style)
        {
            return style != null && (style.CellType == CellType.Italic || style.CellType == CellType.Hint);
        }

        protected static bool IsUnderline(TableCellStyle style)
        {
            return style != null && style.CellType == CellType.Underline;
        }

        protected static bool IsStrikethrough(TableCellStyle style)
        {
            return style != null && style.CellType == CellType.Strikethrough;
        }

        /// <summary>
        /// Left, Center, Right or Justify; the other values (Bold, Single) leave the text left.
        /// </summary>
        protected static BorderStyle2 TextAlignment(BorderStyle2 value)
        {
            return value == BorderStyle2.Center || value == BorderStyle2.Right || value == BorderStyle2.Justify ? value : BorderStyle2.Left;
        }

        protected bool IsFramed(TableCellStyle style)
        {
            ReportCellStyle cellStyle;
            var type = style != null ? style.CellType : CellType.None;
            // A null style counts as CellType.None. A cell is framed when its type has no entry in
            // CellStyles, or when the entry's khip is Single.
            return !this.Settings.layp.CellStyles.TryGetValue(type, out cellStyle) || cellStyle.khip == BorderStyle2.Single;
        }

        /// <summary>
        /// True for a cell that a cell above or to its left spans over.
        /// </summary>
        protected static bool[,] CoveredCells(ReportTable table)
        {
            var covered = new bool[table.RowCount, table.ColumnCount];
            for (var row = 0; row < table.RowCount; row++)
            {
                for (var column = 0; column < table.ColumnCount; column++)
                {
                    var style = table.GetStyle(row, column);
                    // Cells already covered are skipped, so a span that starts inside another span
                    // is ignored.
                    if (covered[row, column] || style == null)
                    {
                        continue;
                    }

                    // The span is clipped to the table edges. For example, in a 3x3 table,
                    // JoinDown 1 and JoinRight 2 at (0,0) mark (0,1), (0,2), (1,0), (1,1) and
                    // (1,2), and leave the owner unmarked.
                    for (var r = row; r <= Math.Min(table.RowCount - 1, row + style.JoinDown); r++)
                    {
                        for (var c = column; c <= Math.Min(table.ColumnCount - 1, column + style.JoinRight); c++)
                        {
                            covered[r, c] = r != row || c != column;
                        }
                    }
                }
            }

            return covered;
        }

        /// <summary>
        /// The row and column of the cell whose span covers this one (the cell itself when it is
        /// not covered).
        /// </summary>
        protected static Tuple<int, int> Owner(ReportTable table, bool[,] covered, int row, int column)
        {
            if (covered[row, column])
            {
                // Scans upward from the cell's row, and right to left within each row. It returns
                // the first uncovered cell whose span reaches this one. If none is found, it
                // returns the cell itself.
                for (var r = row; r >= 0; r--)
                {
                    for (var c = column; c >= 0; c--)
                    {
                        var style = table.GetStyle(r, c);
                        if (!covered[r, c] && style != null && r + style.JoinDown >= row && c + style.JoinRight >= column)
                        {
                            return Tuple.Create(r, c);
                        }
                    }
                }
            }

            return Tuple.Create(row, column);
        }

        protected static byte[] ImageBytes(Image image, ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                // Draws onto a white bitmap of the same pixel size, so transparent areas come out
                // white in formats such as JPEG.
                using (var copy = new Bitmap(image.Width, image.Height))
                {
                    using (var graphics = Graphics.FromImage(copy))
                    {
                        graphics.Clear(Color.White);
                        graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                    }

                    copy.Save(stream, format);
                }

                return stream.ToArray();
            }
        }
    }
}
