/*
 * Renders report blocks onto page bitmaps and packs them into a minimal PDF. Write opens the first
 * page, then Place moves the shared cursor y down the current page, measuring each block with
 * Render in measure-only mode before drawing it and calling NewPage when it would cross Bottom.
 * NewPage always finishes the page in progress first; FinishPage draws header and footer, stores
 * the bitmap as JPEG and frees it, so page, graphics and y are only valid between those calls.
 * WritePdf then writes a page object, content stream and image object for every stored JPEG,
 * followed by the cross-reference table.
 */
namespace S4.Report
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using S4.Report.ReportModel;

    /// <summary>
    /// Writes the report as a PDF of A4 pages: each page is laid out and drawn at 120 dpi, with
    /// the header on top and the footer at the bottom, and stored as a JPEG image. A block that
    /// does not fit on the rest of a page starts the next one; tables break between rows.
    /// </summary>
    internal class PdfReportWriter : ReportWriterBase
    {
        /// <summary>
        /// Pixels per inch of the page bitmaps; point font sizes and SpaceBlock heights are
        /// converted through it.
        /// </summary>
        private const float Dpi = 120f;
        /// <summary>
        /// A4 at 120 dpi: 8.27 by 11.69 inches gives 992 by 1403 pixels.
        /// </summary>
        private const int PageWidth = 992;
        private const int PageHeight = 1403;
        /// <summary>
        /// Margin on all four sides in pixels; header and footer are drawn inside it.
        /// </summary>
        private const float Margin = 70f;
        /// <summary>
        /// Vertical space in pixels after every block, and the gutter between panel columns.
        /// </summary>
        private const float Gap = 8f;

        /// <summary>
        /// One JPEG per finished page in page order; WritePdf derives the object numbers from
        /// positions in this list.
        /// </summary>
        private readonly List<byte[]> pages = new List<byte[]>();
        private Bitmap page;
        private Graphics graphics;
        /// <summary>
        /// Top of the free space on the current page in pixels; NewPage resets it to Margin.
        /// </summary>
        private float y;

        public PdfReportWriter(ReportSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Lowest y that content may reach: 1403 - 70 = 1333.
        /// </summary>
        private float Bottom
        {
            get { return PageHeight - Margin; }
        }

        public void Write(string path, IList<Block> blocks)
        {
            this.NewPage();
            foreach (var block in blocks)
            {
                // Every top-level block gets the full area between the margins, x 70 and width
                // 852.
                this.Place(block, Margin, PageWidth - (2 * Margin));
            }

            // The last page is only stored once finished, so this has to run before WritePdf.
            this.FinishPage();
            this.WritePdf(path);
        }

        private void NewPage()
        {
            // Stores the page in progress; on the first call graphics is still null and this does
            // nothing.
            this.FinishPage();
            this.page = new Bitmap(PageWidth, PageHeight);
            // With this resolution, fonts sized in points scale at 120 pixels per inch, so a 12 pt
            // font has an em size of 20 pixels.
            this.page.SetResolution(Dpi, Dpi);
            this.graphics = Graphics.FromImage(this.page);
            this.graphics.Clear(Color.White);
            this.graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.y = Margin;
        }

        private void FinishPage()
        {
            // Returns when no page is open, which makes a second call harmless.
            if (this.graphics == null)
            {
                return;
            }

            using (var font = this.Font(TextType.Caption, FontStyle.Regular))
            using (var pen = new Pen(Color.Gray))
            {
                // The header sits just above the top margin: its top is one caption line plus 6
                // pixels above Margin, and the rule at Margin - 4 separates it from the content.
                var top = Margin - font.GetHeight(this.graphics) - 6;
                var width = PageWidth - (2 * Margin);
                this.graphics.DrawString(this.LeftHeader, font, Brushes.Black, new RectangleF(Margin, top, width, 100));
                this.graphics.DrawString(this.RightHeader, font, Brushes.Black, new RectangleF(Margin, top, width, 100), new StringFormat { Alignment = StringAlignment.Far });
                this.graphics.DrawLine(pen, Margin, Margin - 4, PageWidth - Margin, Margin - 4);
                // The footer rule is 4 pixels below Bottom and the footer text starts 8 pixels
                // below it, inside the bottom margin.
                this.graphics.DrawLine(pen, Margin, this.Bottom + 4, PageWidth - Margin, this.Bottom + 4);
                this.graphics.DrawString(this.Footer, font, Brushes.Black, new RectangleF(Margin, this.Bottom + 8, width, 100));
            }

            this.graphics.Dispose();
            // Clearing graphics marks that no page is open, which NewPage and the guard above rely
            // on.
            this.graphics = null;
            // Each finished page is kept as its JPEG only, so long reports do not hold every
            // page bitmap at once.
            this.pages.Add(ImageBytes(this.page, ImageFormat.Jpeg));
            this.page.Dispose();
            this.page = null;
        }

        private Font Font(TextType type, FontStyle style)
        {
            return new Font(FontFamily.GenericSansSerif, this.FontSize(type), style, GraphicsUnit.Point);
        }

        private void Place(Block block, float x, float width)
        {
            if (block is PageBreakBlock)
            {
                // A break at the top of an empty page does nothing, so consecutive breaks or a
                // break as the first block never produce a blank page.
                if (this.y > Margin)
                {
                    this.NewPage();
                }

                return;
            }

            // Tables are placed row by row so they can break across pages; every other block stays
            // in one piece.
            if (block is TableBlock table)
            {
                this.PlaceTable(table.Table, x, width);
                return;
            }

            // Measured first with draw false, because a block cannot be moved to the next page
            // once drawn.
            var height = this.Render(block, x, width, this.y, false);
            // A block that does not fit goes to a new page unless the cursor is already at the
            // top; a block taller than a page is then drawn there anyway.
            if (this.y + height > this.Bottom && this.y > Margin)
            {
                this.NewPage();
            }

            this.Render(block, x, width, this.y, true);
            // For example, a 40-pixel paragraph placed at y 100 leaves y at 148.
            this.y += height + Gap;
        }

        /// <summary>
        /// Draws (or, with draw false, only measures) a block at the given place and returns its
        /// height.
        /// </summary>
        private float Render(Block block, float x, float width, float top, bool draw)
        {
            if (block is HeadingBlock heading)
            {
                // Level 1 and below use the title size, deeper levels the body size, plus 3 -
                // level points while positive: level 1 gets title + 2, level 2 body + 1, level 3
                // and deeper plain body; 4 pixels are added below.
                var size = heading.Level <= 1 ? TextType.Title : TextType.Body;
                using (var font = new Font(FontFamily.GenericSansSerif, this.FontSize(size) + Math.Max(0, 3 - heading.Level), FontStyle.Bold, GraphicsUnit.Point))
                {
                    return this.Text(heading.Text, font, BorderStyle2.Left, Brushes.Black, x, width, top, draw) + 4;
                }
            }

            if (block is ParagraphBlock paragraph)
            {
                // Runs are joined and drawn with one font whose style comes from the first run
                // only and whose size from the paragraph's Style; a paragraph without runs is
                // regular.
                var text = string.Concat(paragraph.Runs.Select(r => r.Text));
                var first = paragraph.Runs.FirstOrDefault();
                var style = first == null ? FontStyle.Regular : RunStyle(first);
                using (var font = this.Font(paragraph.Style, style))
                {
                    return this.Text(text, font, paragraph.Alignment, Brushes.Black, x, width, top, draw);
                }
            }

            if (block is ImageBlock image)
            {
                // Scale is a fraction of the column width kept between 0.05 and 1: on an 852-pixel
                // column 0.5 gives 426 pixels, and the height keeps the image's aspect ratio.
                var imageWidth = Math.Min(width, width * Math.Max(0.05f, image.Scale));
                var imageHeight = imageWidth * image.Image.Height / Math.Max(1, image.Image.Width);
                // The height is capped at 1403 - 140 - 40 = 1223 pixels; a taller image is shrunk
                // with its width reduced by the same factor.
                var maxHeight = PageHeight - (2 * Margin) - 40;
                if (imageHeight > maxHeight)
                {
                    imageWidth *= maxHeight / imageHeight;
                    imageHeight = maxHeight;
                }

                if (draw)
                {
                    this.graphics.DrawImage(image.Image, x, top, imageWidth, imageHeight);
                }

                var height = imageHeight;
                if (!string.IsNullOrEmpty(image.Caption))
                {
                    using (var font = this.Font(TextType.Caption, FontStyle.Italic))
                    {
                        // The caption starts 2 pixels below the image, and its height plus 2 is
                        // added to the block height.
                        height += this.Text(image.Caption, font, BorderStyle2.Left, Brushes.Black, x, width, top + imageHeight + 2, draw) + 2;
                    }
                }

                return height;
            }

            if (block is SpaceBlock space)
            {
                // Points to pixels: 12 pt at 120 dpi is 20 pixels.
                return space.Height * Dpi / 72f;
            }

            if (block is PanelBlock panel)
            {
                // The left column gets LeftShare of the width minus the gutter and the right one
                // the rest: at width 852 and share 0.5 the left is 418 pixels wide, the right
                // starts 426 pixels in and is 426 wide. The panel is as tall as its taller column
                // and is never split across pages.
                var leftWidth = (float)(width * panel.LeftShare) - Gap;
                var left = this.Column(panel.Left, x, leftWidth, top, draw);
                var right = this.Column(panel.Right, x + leftWidth + Gap, width - leftWidth - Gap, top, draw);
                return Math.Max(left, right);
            }

            if (block is TableBlock table)
            {
                // Place sends top-level tables to PlaceTable, so this branch draws tables nested
                // in panels, whole and without page breaks.
                var widths = this.ColumnWidths(table.Table, width);
                var heights = this.RowHeights(table.Table, widths);
                if (draw)
                {
                    var covered = CoveredCells(table.Table);
                    var rowTop = top;
                    for (var row = 0; row < heights.Length; row++)
                    {
                        this.DrawRow(table.Table, row, widths, heights, covered, x, rowTop);
                        rowTop += heights[row];
                    }
                }

                return heights.Sum();
            }

            return 0;
        }

        private float Column(IEnumerable<Block> blocks, float x, float width, float top, bool draw)
        {
            // Stacks blocks with Gap between them and drops the trailing gap; an empty list has
            // height 0.
            var height = 0f;
            foreach (var block in blocks)
            {
                height += this.Render(block, x, width, top + height, draw) + Gap;
            }

            return Math.Max(0, height - Gap);
        }

        private float Text(string text, Font font, BorderStyle2 alignment, Brush brush, float x, float width, float top, bool draw)
        {
            var format = new StringFormat();
            var align = TextAlignment(alignment);
            format.Alignment = align == BorderStyle2.Center ? StringAlignment.Center : align == BorderStyle2.Right ? StringAlignment.Far : StringAlignment.Near;
            // Empty text is measured as a space so it still takes one line; wrapping uses the
            // width cut to whole pixels and never below 1.
            var size = this.graphics.MeasureString(string.IsNullOrEmpty(text) ? " " : text, font, (int)Math.Max(1, width), format);
            if (draw)
            {
                // The drawing rectangle gets 2 pixels of slack below the measured height.
                this.graphics.DrawString(text ?? "", font, brush, new RectangleF(x, top, width, size.Height + 2), format);
            }

            return size.Height;
        }

        private static FontStyle RunStyle(TableCellText text)
        {
            // Bold and italic come from TextType and exclude each other; underline and
            // strikethrough are added as flags.
            var style = text.TextType == TextType.Bold ? FontStyle.Bold : text.TextType == TextType.Italic ? FontStyle.Italic : FontStyle.Regular;
            if (text.IsUnderline)
            {
                style |= FontStyle.Underline;
            }

            if (text.IsStrikethrough)
            {
                style |= FontStyle.Strikeout;
            }

            return style;
        }

        /// <summary>
        /// The result is the union of the run style and the cell style, so either can switch an
        /// effect on but neither can switch it off.
        /// </summary>
        private FontStyle CellFont(ReportTable table, int row, int column)
        {
            var style = table.GetStyle(row, column);
            var result = RunStyle(table.GetText(row, column));
            if (IsBold(style))
            {
                result |= FontStyle.Bold;
            }

            if (IsItalic(style))
            {
                result |= FontStyle.Italic;
            }

            if (IsUnderline(style))
            {
                result |= FontStyle.Underline;
            }

            if (IsStrikethrough(style))
            {
                result |= FontStyle.Strikeout;
            }

            return result;
        }

        /// <summary>
        /// Columns as wide as their widest text, scaled to the table's width when it has one
        /// (RelativeWidth, FitToPage, evenly spaced columns) or when they would not fit.
        /// </summary>
        private float[] ColumnWidths(ReportTable table, float width)
        {
            // The target is the RelativeWidth fraction of the width, capped at 1, or the full
            // width when none is set.
            var target = table.RelativeWidth > 0 ? width * (float)Math.Min(1, table.RelativeWidth) : width;
            var widths = new float[table.ColumnCount];
            if (table.EvenlySpacedColumns)
            {
                return widths.Select(w => target / Math.Max(1, table.ColumnCount)).ToArray();
            }

            for (var column = 0; column < table.ColumnCount; column++)
            {
                for (var row = 0; row < table.RowCount; row++)
                {
                    var style = table.GetStyle(row, column);
                    // Cells spanning columns are skipped so their text does not widen a single
                    // column.
                    if (style != null && style.JoinRight > 0)
                    {
                        continue;
                    }

                    using (var font = this.Font(TextType.Body, this.CellFont(table, row, column)))
                    {
                        var text = table.GetText(row, column).Text;
                        var lines = text.Split('\n');
                        // Each line is measured on its own; the widest plus 10 pixels of padding
                        // sets the need, and a column is at least 20 pixels.
                        var natural = lines.Max(line => this.graphics.MeasureString(line, font).Width) + 10;
                        widths[column] = Math.Max(widths[column], natural);
                    }
                }

                widths[column] = Math.Max(widths[column], 20);
            }

            var total = widths.Sum();
            // Scaled in proportion to target: natural widths 300 and 700 with target 852 become
            // 255.6 and 596.4. With RelativeWidth or FitToPage, narrow tables are stretched to
            // target as well.
            if (table.RelativeWidth > 0 || table.FitToPage || total > target)
            {
                widths = widths.Select(w => w * target / Math.Max(1, total)).ToArray();
            }

            return widths;
        }

        private float[] RowHeights(ReportTable table, float[] widths)
        {
            var heights = new float[table.RowCount];
            for (var row = 0; row < table.RowCount; row++)
            {
                // Rows are at least 10 pixels tall.
                heights[row] = 10;
                for (var column = 0; column < table.ColumnCount; column++)
                {
                    var style = table.GetStyle(row, column);
                    // Cells spanning rows are skipped so their text does not set the height of
                    // their first row alone.
                    if (style != null && style.JoinDown > 0)
                    {
                        continue;
                    }

                    var span = style != null ? Math.Min(style.JoinRight, table.ColumnCount - column - 1) : 0;
                    // Width of the cell plus the columns it spans, less 8 for the 4-pixel inset on
                    // each side used by DrawRow; the 6 added below covers its 3-pixel top offset
                    // and the same space underneath.
                    var cellWidth = widths.Skip(column).Take(span + 1).Sum() - 8;
                    using (var font = this.Font(TextType.Body, this.CellFont(table, row, column)))
                    {
                        var text = table.GetText(row, column).Text;
                        var size = this.graphics.MeasureString(string.IsNullOrEmpty(text) ? " " : text, font, (int)Math.Max(1, cellWidth));
                        heights[row] = Math.Max(heights[row], size.Height + 6);
                    }
                }
            }

            return heights;
        }

        private void PlaceTable(ReportTable table, float x, float width)
        {
            var widths = this.ColumnWidths(table, width);
            var heights = this.RowHeights(table, widths);
            var covered = CoveredCells(table);
            for (var row = 0; row < table.RowCount; row++)
            {
                // Breaks only between rows; a row taller than a page is drawn at the top of a new
                // page anyway.
                if (this.y + heights[row] > this.Bottom && this.y > Margin)
                {
                    this.NewPage();
                }

                this.DrawRow(table, row, widths, heights, covered, x, this.y);
                this.y += heights[row];
            }

            this.y += Gap;
        }

        /// <summary>
        /// Draws background, then border, then text, so the text stays on top. A spanning cell
        /// covers the summed widths and heights of its columns and rows, clipped at the table edge.
        /// </summary>
        private void DrawRow(ReportTable table, int row, float[] widths, float[] heights, bool[,] covered, float x, float top)
        {
            var left = x;
            for (var column = 0; column < table.ColumnCount; column++)
            {
                if (!covered[row, column])
                {
                    var style = table.GetStyle(row, column);
                    var across = style != null ? Math.Min(style.JoinRight, table.ColumnCount - column - 1) : 0;
                    var down = style != null ? Math.Min(style.JoinDown, table.RowCount - row - 1) : 0;
                    var cell = new RectangleF(left, top, widths.Skip(column).Take(across + 1).Sum(), heights.Skip(row).Take(down + 1).Sum());
                    if (style != null && style.BackColor.HasValue)
                    {
                        using (var brush = new SolidBrush(style.BackColor.Value))
                        {
                            this.graphics.FillRectangle(brush, cell);
                        }
                    }
                    else if (table.Striped && row % 2 == 1)
                    {
                        this.graphics.FillRectangle(Brushes.WhiteSmoke, cell);
                    }

                    if (this.IsFramed(style))
                    {
                        using (var pen = new Pen(Color.Black, (float)Math.Max(1, table.BorderWidth)))
                        {
                            this.graphics.DrawRectangle(pen, cell.X, cell.Y, cell.Width, cell.Height);
                        }
                    }

                    using (var font = this.Font(TextType.Body, this.CellFont(table, row, column)))
                    using (var brush = new SolidBrush(style != null && style.ForeColor.HasValue ? style.ForeColor.Value : Color.Black))
                    {
                        this.Text(table.GetText(row, column).Text, font, style != null ? style.Alignment : BorderStyle2.Left, brush, cell.X + 4, cell.Width - 8, cell.Y + 3, true);
                    }
                }

                // Advances over every column, covered or not, so the next cell starts at the right
                // x.
                left += widths[column];
            }
        }

        private void WritePdf(string path)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var offsets = new List<long>();
                Action<string> write = text =>
                {
                    var bytes = Encoding.ASCII.GetBytes(text);
                    stream.Write(bytes, 0, bytes.Length);
                };
                // Records the byte offset where each object starts for the cross-reference table;
                // offsets is indexed by number - 1 and padded with zeros up to that number.
                Action<int> begin = number =>
                {
                    while (offsets.Count < number)
                    {
                        offsets.Add(0);
                    }

                    offsets[number - 1] = stream.Position;
                    write(number + " 0 obj\n");
                };

                write("%PDF-1.4\n");
                begin(1);
                write("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
                begin(2);
                // Object 1 is the catalog and 2 the page tree; page i uses three objects from 3 +
                // 3i on (page, content stream, image), so the first page is 3, 4, 5 and the second
                // 6, 7, 8.
                var kids = string.Join(" ", Enumerable.Range(0, this.pages.Count).Select(i => (3 + (3 * i)) + " 0 R"));
                write("<< /Type /Pages /Kids [" + kids + "] /Count " + this.pages.Count + " >>\nendobj\n");
                for (var i = 0; i < this.pages.Count; i++)
                {
                    var pageNumber = 3 + (3 * i);
                    // The cm operator scales the image's unit square to 595 by 842 points, so each
                    // image fills the whole A4 media box.
                    var content = "q 595 0 0 842 0 0 cm /Im0 Do Q\n";
                    begin(pageNumber);
                    write("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /XObject << /Im0 " + (pageNumber + 2) + " 0 R >> >> /Contents " + (pageNumber + 1) + " 0 R >>\nendobj\n");
                    begin(pageNumber + 1);
                    // Length counts characters, which equals bytes because the content is ASCII.
                    write("<< /Length " + content.Length + " >>\nstream\n" + content + "endstream\nendobj\n");
                    var jpeg = this.pages[i];
                    begin(pageNumber + 2);
                    // The JPEG bytes go in unchanged under DCTDecode, with Width and Height taken
                    // from the bitmap size.
                    write(string.Format(CultureInfo.InvariantCulture, "<< /Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {2} >>\nstream\n", PageWidth, PageHeight, jpeg.Length));
                    stream.Write(jpeg, 0, jpeg.Length);
                    write("\nendstream\nendobj\n");
                }

                var xref = stream.Position;
                // The free entry for object 0 comes first, then one 20-byte entry per object with
                // its 10-digit offset, in object order.
                write("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
                foreach (var offset in offsets)
                {
                    write(offset.ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
                }

                // Size counts object 0 as well; startxref gives the byte position of the xref
                // table.
                write("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            }
        }
    }
}
