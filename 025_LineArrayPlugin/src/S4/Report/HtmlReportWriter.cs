/*
 * Turns a list of report blocks into one self-contained HTML page, built in a single StringBuilder
 * and written to disk at the end. Write emits the head with CSS whose font sizes come from the
 * base class settings, then the header row, every block and the footer. WriteBlock picks the
 * output by block type, and panels call back into WriteBlocks for their two columns, so nesting
 * can go to any depth. Paragraph runs and table cell texts both pass through Run and Encode, which
 * escape user text before it is placed in the markup.
 */
namespace S4.Report
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;
    using S4.Report.ReportModel;

    /// <summary>
    /// Writes the report as one HTML page: the header on top, the footer at the end, page breaks
    /// for printing, images embedded as PNG.
    /// </summary>
    internal class HtmlReportWriter : ReportWriterBase
    {
        public HtmlReportWriter(ReportSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Nothing reaches the file until the whole page is built, so an exception in any block
        /// leaves the target untouched; an existing file at path is overwritten.
        /// </summary>
        public void Write(string path, IList<Block> blocks)
        {
            var html = new StringBuilder();
            // Sizes are formatted with the invariant culture so a size such as 9.5 is written as
            // 9.5 and not 9,5, which CSS would not accept. The doubled braces in the format string
            // produce literal CSS braces.
            html.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>")
                .Append(Encode(this.LeftHeader)).Append("</title>\n<style>")
                .AppendFormat(CultureInfo.InvariantCulture, "body{{font-family:Arial,sans-serif;font-size:{0}pt}}", this.FontSize(TextType.Body))
                .Append("table{border-collapse:collapse;margin:4pt 0}td{padding:2pt 4pt;vertical-align:top}")
                .Append(".header{display:flex;justify-content:space-between;border-bottom:1px solid #888}.footer{border-top:1px solid #888}")
                .Append(".panel{display:flex;gap:8pt}.caption{font-size:").Append(this.FontSize(TextType.Caption).ToString(CultureInfo.InvariantCulture)).Append("pt}")
                .Append("</style></head><body>\n");
            html.Append("<div class=\"header\"><span>").Append(Encode(this.LeftHeader)).Append("</span><span>")
                .Append(Encode(this.RightHeader)).Append("</span></div>\n");
            this.WriteBlocks(html, blocks);
            html.Append("<div class=\"footer\">").Append(Encode(this.Footer)).Append("</div>\n</body></html>\n");
            // UTF-8 without a byte order mark, matching the charset declared in the head.
            File.WriteAllText(path, html.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// Escapes markup characters first and only then turns newlines into br tags, so the
        /// inserted tags stay markup: "a&lt;b\nc" becomes "a&amp;lt;b&lt;br&gt;c". Null is treated
        /// as an empty string.
        /// </summary>
        private static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text ?? "").Replace("\n", "<br>");
        }

        private void WriteBlocks(StringBuilder html, IEnumerable<Block> blocks)
        {
            foreach (var block in blocks)
            {
                this.WriteBlock(html, block);
            }
        }

        private void WriteBlock(StringBuilder html, Block block)
        {
            if (block is HeadingBlock heading)
            {
                // HTML has only h1 to h6, so a level of 9 is written as h6.
                var level = Math.Min(heading.Level, 6);
                html.AppendFormat("<h{0}>{1}</h{0}>\n", level, Encode(heading.Text));
            }
            else if (block is ParagraphBlock paragraph)
            {
                // The alignment value's name is lower-cased to form the CSS keyword, so Center
                // gives text-align:center.
                html.Append("<p style=\"text-align:").Append(TextAlignment(paragraph.Alignment).ToString().ToLowerInvariant()).Append("\">");
                foreach (var run in paragraph.Runs)
                {
                    html.Append(Run(run));
                }

                html.Append("</p>\n");
            }
            else if (block is TableBlock table)
            {
                this.WriteTable(html, table.Table);
            }
            else if (block is ImageBlock image)
            {
                // The image is embedded as a base64 data URI, so the page needs no files beside
                // it.
                var data = Convert.ToBase64String(ImageBytes(image.Image, ImageFormat.Png));
                // Scale is a fraction of the available width: 0.5 gives width:50%, and anything
                // below 0.01 is raised to 1%. The invariant culture keeps the decimal point.
                html.AppendFormat(CultureInfo.InvariantCulture, "<figure><img style=\"width:{0}%\" src=\"data:image/png;base64,{1}\">", Math.Max(1, image.Scale * 100), data);
                if (!string.IsNullOrEmpty(image.Caption))
                {
                    html.Append("<figcaption class=\"caption\">").Append(Encode(image.Caption)).Append("</figcaption>");
                }

                html.Append("</figure>\n");
            }
            else if (block is SpaceBlock space)
            {
                html.AppendFormat("<div style=\"height:{0}pt\"></div>\n", space.Height);
            }
            else if (block is PageBreakBlock)
            {
                html.Append("<div style=\"page-break-after:always\"></div>\n");
            }
            else if (block is PanelBlock panel)
            {
                // LeftShare is rounded to a whole percent and the right column gets the rest, so
                // 0.35 gives 35% and 65%; the left column neither grows nor shrinks, the right one
                // may do both.
                var left = (int)Math.Round(panel.LeftShare * 100);
                html.AppendFormat("<div class=\"panel\"><div style=\"flex:0 0 {0}%\">\n", left);
                this.WriteBlocks(html, panel.Left);
                html.AppendFormat("</div><div style=\"flex:1 1 {0}%\">\n", 100 - left);
                this.WriteBlocks(html, panel.Right);
                html.Append("</div></div>\n");
            }
        }

        /// <summary>
        /// Wraps the escaped text from the inside out: bold or italic first (TextType allows only
        /// one), then underline, then strikethrough, so a bold underlined run becomes
        /// &lt;u&gt;&lt;b&gt;text&lt;/b&gt;&lt;/u&gt;.
        /// </summary>
        private static string Run(TableCellText text)
        {
            var result = Encode(text.Text);
            if (text.TextType == TextType.Bold)
            {
                result = "<b>" + result + "</b>";
            }
            else if (text.TextType == TextType.Italic)
            {
                result = "<i>" + result + "</i>";
            }

            if (text.IsUnderline)
            {
                result = "<u>" + result + "</u>";
            }

            if (text.IsStrikethrough)
            {
                result = "<s>" + result + "</s>";
            }

            return result;
        }

        private void WriteTable(StringBuilder html, ReportTable table)
        {
            // A cell flagged true here gets no td at all, so these flags have to agree with the
            // colspan and rowspan written below, or rows end up with too many or too few cells.
            var covered = CoveredCells(table);
            html.Append("<table");
            if (table.RelativeWidth > 0 || table.FitToPage)
            {
                // RelativeWidth is a fraction of the page width capped at 100%: 0.8 gives 80%, 1.5
                // gives 100%. FitToPage alone also gives 100%.
                html.AppendFormat(CultureInfo.InvariantCulture, " style=\"width:{0}%\"", table.RelativeWidth > 0 ? Math.Min(100, table.RelativeWidth * 100) : 100);
            }

            html.Append(">\n");
            for (var row = 0; row < table.RowCount; row++)
            {
                // Only rows with an odd index are shaded, so the second, fourth and later
                // even-numbered rows get the grey background.
                html.Append(table.Striped && row % 2 == 1 ? "<tr style=\"background:#eee\">" : "<tr>");
                for (var column = 0; column < table.ColumnCount; column++)
                {
                    if (covered[row, column])
                    {
                        continue;
                    }

                    var style = table.GetStyle(row, column);
                    var css = new StringBuilder();
                    if (this.IsFramed(style))
                    {
                        // A border width of zero or less falls back to 1px.
                        css.AppendFormat(CultureInfo.InvariantCulture, "border:{0}px solid #000;", table.BorderWidth > 0 ? table.BorderWidth : 1);
                    }

                    // Cells without a style are left-aligned.
                    css.Append("text-align:").Append(TextAlignment(style != null ? style.Alignment : BorderStyle2.Left).ToString().ToLowerInvariant()).Append(';');
                    if (IsBold(style))
                    {
                        css.Append("font-weight:bold;");
                    }

                    if (IsItalic(style))
                    {
                        css.Append("font-style:italic;");
                    }

                    if (IsUnderline(style) || IsStrikethrough(style))
                    {
                        css.Append("text-decoration:").Append(IsUnderline(style) ? "underline;" : "line-through;");
                    }

                    if (style != null && style.BackColor.HasValue)
                    {
                        // Each channel becomes two lower-case hex digits, so R 255, G 128, B 0
                        // gives #ff8000.
                        css.AppendFormat("background:#{0:x2}{1:x2}{2:x2};", style.BackColor.Value.R, style.BackColor.Value.G, style.BackColor.Value.B);
                    }

                    if (style != null && style.ForeColor.HasValue)
                    {
                        css.AppendFormat("color:#{0:x2}{1:x2}{2:x2};", style.ForeColor.Value.R, style.ForeColor.Value.G, style.ForeColor.Value.B);
                    }

                    html.Append("<td style=\"").Append(css).Append('"');
                    if (style != null && style.JoinRight > 0)
                    {
                        // Spans are clipped at the table edge: JoinRight 5 in column 1 of a
                        // 4-column table gives colspan 3, not 6.
                        html.AppendFormat(" colspan=\"{0}\"", Math.Min(style.JoinRight + 1, table.ColumnCount - column));
                    }

                    if (style != null && style.JoinDown > 0)
                    {
                        // JoinDown counts extra rows, so JoinDown 1 gives rowspan 2, clipped in
                        // the same way at the last row.
                        html.AppendFormat(" rowspan=\"{0}\"", Math.Min(style.JoinDown + 1, table.RowCount - row));
                    }

                    html.Append('>').Append(Run(table.GetText(row, column))).Append("</td>");
                }

                html.Append("</tr>\n");
            }

            html.Append("</table>\n");
        }
    }
}
