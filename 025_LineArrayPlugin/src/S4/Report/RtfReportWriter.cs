/*
 * Writes the block list as one RTF file. The body is rendered first into its own buffer, because
 * rendering collects the colours the color table needs. The file head then gets the font table,
 * that color table, the default font size, and the page header and footer. After those comes the
 * body. Panels are written as their left blocks followed by their right blocks, at full width.
 * Tables use RTF cell merging to show spans.
 */
namespace S4.Report
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;
    using S4.Report.ReportModel;

    /// <summary>
    /// Writes the report as RTF: headings, paragraphs, tables with spans, shading and frames,
    /// PNG images, page breaks, and the page header and footer. A panel's left column comes
    /// before its right one.
    /// </summary>
    internal class RtfReportWriter : ReportWriterBase
    {
        /// <summary>
        /// The usable text width in twips, the RTF unit; it sets the header's right tab, image
        /// widths and table widths.
        /// </summary>
        private const int TextWidth = 9600;
        /// <summary>
        /// Colors in first-use order; the color table can only be written once the body has filled
        /// this list.
        /// </summary>
        private readonly List<Color> colors = new List<Color>();

        public RtfReportWriter(ReportSettings settings)
            : base(settings)
        {
        }

        public void Write(string path, IList<Block> blocks)
        {
            // The body must be rendered before the header, since rendering adds colors that the
            // color table written next has to include.
            var body = new StringBuilder();
            foreach (var block in blocks)
            {
                this.WriteBlock(body, block, TextWidth);
            }

            var rtf = new StringBuilder();
            // The lone semicolon after \colortbl is entry 0, the automatic color, which is why
            // ColorIndex starts at 1.
            rtf.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fswiss Arial;}}{\colortbl;");
            foreach (var color in this.colors)
            {
                rtf.AppendFormat(@"\red{0}\green{1}\blue{2};", color.R, color.G, color.B);
            }

            rtf.Append("}\n");
            // RTF font sizes are in half-points, so a 10 point body becomes \fs20.
            rtf.AppendFormat(@"\fs{0}", (int)(this.FontSize(TextType.Body) * 2));
            // A right tab stop at the text width puts the right header text against the right
            // margin.
            rtf.Append(@"{\header\pard\tqr\tx" + TextWidth + " " + Escape(this.LeftHeader) + @"\tab " + Escape(this.RightHeader) + @"\par}");
            rtf.Append(@"{\footer\pard " + Escape(this.Footer) + @"\par}" + "\n");
            rtf.Append(body);
            rtf.Append("}\n");
            File.WriteAllText(path, rtf.ToString(), Encoding.ASCII);
        }

        private static string Escape(string text)
        {
            var result = new StringBuilder();
            foreach (var c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    result.Append('\\').Append(c);
                }
                else if (c == '\n')
                {
                    result.Append(@"\line ");
                }
                else if (c > 127)
                {
                    result.Append(@"\u").Append((int)(short)c).Append('?');
                }
                else
                {
                    result.Append(c);
                }
            }

            return result.ToString();
        }

        private int ColorIndex(Color color)
        {
            var index = this.colors.FindIndex(c => c.ToArgb() == color.ToArgb());
            if (index < 0)
            {
                this.colors.Add(color);
                index = this.colors.Count - 1;
            }

            // Returns the 1-based position, matching the color table's leading automatic entry;
            // equal ARGB values share one entry.
            return index + 1;
        }

        private static string Alignment(BorderStyle2 alignment)
        {
            switch (TextAlignment(alignment))
            {
                case BorderStyle2.Center:
                    return @"\qc";
                case BorderStyle2.Right:
                    return @"\qr";
                case BorderStyle2.Justify:
                    return @"\qj";
                default:
                    return @"\ql";
            }
        }

        private static string Run(TableCellText text, bool bold, bool italic, bool underline, bool strike)
        {
            // The cell flags are ORed with the run's own TextType, underline and strikethrough, so
            // either one can turn a style on.
            var codes = (bold || text.TextType == TextType.Bold ? @"\b" : "") + (italic || text.TextType == TextType.Italic ? @"\i" : "")
                + (underline || text.IsUnderline ? @"\ul" : "") + (strike || text.IsStrikethrough ? @"\strike" : "");
            return "{" + codes + " " + Escape(text.Text) + "}";
        }

        private void WriteBlock(StringBuilder rtf, Block block, int width)
        {
            if (block is HeadingBlock heading)
            {
                // Level 1 uses the Title size plus 2 and level 2 the Body size plus 1; deeper
                // levels use Body unchanged. For example, a 16 point title gives 18 points,
                // written as \fs36. \keepn keeps the heading on the same page as what follows.
                var size = this.FontSize(heading.Level <= 1 ? TextType.Title : TextType.Body) + Math.Max(0, 3 - heading.Level);
                rtf.AppendFormat(@"\pard\sb240\sa120\keepn{{\b\fs{0} {1}}}\par" + "\n", (int)(size * 2), Escape(heading.Text));
            }
            else if (block is ParagraphBlock paragraph)
            {
                rtf.Append(@"\pard").Append(Alignment(paragraph.Alignment)).AppendFormat(@"\fs{0} ", (int)(this.FontSize(paragraph.Style) * 2));
                foreach (var run in paragraph.Runs)
                {
                    // Paragraph runs carry no cell style, so only each run's own settings apply.
                    rtf.Append(Run(run, false, false, false, false));
                }

                rtf.Append(@"\par" + "\n");
            }
            else if (block is TableBlock table)
            {
                this.WriteTable(rtf, table.Table, width);
            }
            else if (block is ImageBlock image)
            {
                var png = ImageBytes(image.Image, ImageFormat.Png);
                // Scale is clamped to between 0.05 and 1 of the given width, and the height keeps
                // the pixel aspect ratio. For example, width 9600 at scale 0.5 gives 4800 twips,
                // and an 800x600 image then gets 3600. The Max guards against a zero pixel width.
                var goalWidth = (int)(width * Math.Min(1, Math.Max(0.05, image.Scale)));
                var goalHeight = goalWidth * image.Image.Height / Math.Max(1, image.Image.Width);
                rtf.AppendFormat(@"\pard{{\pict\pngblip\picw{0}\pich{1}\picwgoal{2}\pichgoal{3} ", image.Image.Width, image.Image.Height, goalWidth, goalHeight);
                foreach (var b in png)
                {
                    rtf.Append(b.ToString("x2"));
                }

                rtf.Append(@"}\par" + "\n");
                if (!string.IsNullOrEmpty(image.Caption))
                {
                    rtf.AppendFormat(@"\pard{{\i\fs{0} {1}}}\par" + "\n", (int)(this.FontSize(TextType.Caption) * 2), Escape(image.Caption));
                }
            }
            else if (block is SpaceBlock space)
            {
                // Sets an exact line height of Height times 20 twips, so Height 12 gives \sl-240;
                // the minus sign makes it exact rather than a minimum.
                rtf.AppendFormat(@"\pard\sl-{0}\slmult0 \par" + "\n", space.Height * 20);
            }
            else if (block is PageBreakBlock)
            {
                rtf.Append(@"\page" + "\n");
            }
            else if (block is PanelBlock panel)
            {
                foreach (var item in panel.Left.Concat(panel.Right))
                {
                    this.WriteBlock(rtf, item, width);
                }
            }
        }

        private void WriteTable(StringBuilder rtf, ReportTable table, int width)
        {
            // A positive RelativeWidth scales the table, capped at full width, and columns share
            // it equally. For example, 9600 at 0.5 with 4 columns gives 1200 each, and right edges
            // at 1200, 2400, 3600 and 4800.
            var tableWidth = table.RelativeWidth > 0 ? (int)(width * Math.Min(1, table.RelativeWidth)) : width;
            var columnWidth = tableWidth / Math.Max(1, table.ColumnCount);
            var covered = CoveredCells(table);
            for (var row = 0; row < table.RowCount; row++)
            {
                rtf.Append(@"\trowd\trgaph108");
                for (var column = 0; column < table.ColumnCount; column++)
                {
                    var owner = Owner(table, covered, row, column);
                    var style = table.GetStyle(owner.Item1, owner.Item2);
                    // Merge flags come from the owner's position. A cell whose owner lies to its
                    // left continues a horizontal merge, and an uncovered cell with JoinRight
                    // starts one. The first column of a span's lower rows starts a horizontal
                    // merge again.
                    if (owner.Item2 < column)
                    {
                        rtf.Append(@"\clmrg");
                    }
                    else if (style != null && style.JoinRight > 0)
                    {
                        rtf.Append(@"\clmgf");
                    }

                    // The vertical flags follow the same rule, using the owner's row and JoinDown.
                    if (owner.Item1 < row)
                    {
                        rtf.Append(@"\clvmrg");
                    }
                    else if (style != null && style.JoinDown > 0)
                    {
                        rtf.Append(@"\clvmgf");
                    }

                    // Frame and shading use the owner's style, so every part of a merged area
                    // looks the same.
                    if (this.IsFramed(style))
                    {
                        rtf.Append(@"\clbrdrt\brdrs\clbrdrl\brdrs\clbrdrb\brdrs\clbrdrr\brdrs");
                    }

                    if (style != null && style.BackColor.HasValue)
                    {
                        rtf.Append(@"\clcbpat").Append(this.ColorIndex(style.BackColor.Value));
                    }
                    else if (table.Striped && row % 2 == 1)
                    {
                        rtf.Append(@"\clcbpat").Append(this.ColorIndex(Color.WhiteSmoke));
                    }

                    rtf.Append(@"\cellx").Append((column + 1) * columnWidth);
                }

                rtf.Append("\n");
                for (var column = 0; column < table.ColumnCount; column++)
                {
                    var style = table.GetStyle(row, column);
                    // Every column still gets a \cell to match its \cellx, so covered cells are
                    // written with empty text. The text styling uses the cell's own style, not the
                    // owner's.
                    var text = covered[row, column] ? "" : Run(table.GetText(row, column), IsBold(style), IsItalic(style), IsUnderline(style), IsStrikethrough(style));
                    var color = !covered[row, column] && style != null && style.ForeColor.HasValue ? @"\cf" + this.ColorIndex(style.ForeColor.Value) : "";
                    rtf.Append(@"\pard\intbl").Append(Alignment(style != null ? style.Alignment : BorderStyle2.Left)).Append(color).Append(' ')
                        .Append(text).Append(@"\cell" + "\n");
                }

                rtf.Append(@"\row" + "\n");
            }

            // The closing paragraph ends the table, so the next block does not continue the last
            // row.
            rtf.Append(@"\pard\par" + "\n");
        }
    }
}
