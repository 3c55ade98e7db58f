/*
 * Turns a list of report blocks into a .docx file by building WordprocessingML strings and zipping
 * them into a package. Write first walks the blocks through WriteBlock, which appends body XML and
 * collects each image's PNG bytes in the images list. Only then are the relationships and media
 * entries written, since both need that list complete. WriteTable lays report tables on an even
 * column grid with horizontal and vertical merges, and panels recurse into WriteBlock with a
 * narrower width. Font sizes, alignment and cell styling come from the base class helpers.
 */
namespace S4.Report
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Compression;
    using System.Security;
    using System.Text;
    using S4.Report.ReportModel;

    /// <summary>
    /// Writes the report as a Word document (WordprocessingML in a zip package): headings,
    /// paragraphs, tables with spans, shading and frames, PNG images, page breaks, a panel as a
    /// two-cell table, and the page header and footer.
    /// </summary>
    internal class DocxReportWriter : ReportWriterBase
    {
        /// <summary>
        /// Every part's root declares the same prefixes, so any fragment built below can use w:,
        /// r:, wp:, a: and pic: wherever it ends up.
        /// </summary>
        private const string Namespaces = "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"";
        /// <summary>
        /// The usable text width in twips: the 11906-twip page width minus the 1440-twip left and
        /// right margins gives 11906 − 2880 = 9026.
        /// </summary>
        private const int TextWidth = 9026;
        /// <summary>
        /// Image bytes in body order; entry i becomes word/media/image{i}.png with relationship id
        /// rIdI{i}.
        /// </summary>
        private readonly List<byte[]> images = new List<byte[]>();

        public DocxReportWriter(ReportSettings settings)
            : base(settings)
        {
        }

        public void Write(string path, IList<Block> blocks)
        {
            var body = new StringBuilder();
            foreach (var block in blocks)
            {
                this.WriteBlock(body, block, TextWidth);
            }

            var relations = new StringBuilder("<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
            relations.Append("<Relationship Id=\"rIdH\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/header\" Target=\"header1.xml\"/>");
            relations.Append("<Relationship Id=\"rIdF\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/footer\" Target=\"footer1.xml\"/>");
            relations.Append("<Relationship Id=\"rIdS\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles\" Target=\"styles.xml\"/>");
            // One relationship for each collected image, matching the r:embed ids that WriteBlock
            // wrote.
            for (var i = 0; i < this.images.Count; i++)
            {
                relations.AppendFormat("<Relationship Id=\"rIdI{0}\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image\" Target=\"media/image{0}.png\"/>", i);
            }

            relations.Append("</Relationships>");
            // w:sz counts half-points, so a 10-point body font becomes 20.
            var size = (int)(this.FontSize(TextType.Body) * 2);
            // The section gives an 11906 × 16838 twip page with 1440-twip margins all round, and
            // ties the default header and footer to their relationship ids.
            var document = "<w:document " + Namespaces + "><w:body>" + body
                + "<w:sectPr><w:headerReference w:type=\"default\" r:id=\"rIdH\"/><w:footerReference w:type=\"default\" r:id=\"rIdF\"/>"
                + "<w:pgSz w:w=\"11906\" w:h=\"16838\"/><w:pgMar w:top=\"1440\" w:right=\"1440\" w:bottom=\"1440\" w:left=\"1440\" w:header=\"708\" w:footer=\"708\" w:gutter=\"0\"/></w:sectPr></w:body></w:document>";
            // A right tab stop at the text width pushes the right header text to the right margin,
            // after the left one.
            var header = "<w:hdr " + Namespaces + "><w:p><w:pPr><w:tabs><w:tab w:val=\"right\" w:pos=\"" + TextWidth + "\"/></w:tabs></w:pPr>"
                + Run(this.LeftHeader, "") + "<w:r><w:tab/></w:r>" + Run(this.RightHeader, "") + "</w:p></w:hdr>";
            var footer = "<w:ftr " + Namespaces + "><w:p>" + Run(this.Footer, "") + "</w:p></w:ftr>";
            var styles = "<w:styles " + Namespaces + "><w:docDefaults><w:rPrDefault><w:rPr><w:rFonts w:ascii=\"Arial\" w:hAnsi=\"Arial\"/><w:sz w:val=\"" + size + "\"/></w:rPr></w:rPrDefault></w:docDefaults></w:styles>";
            // FileMode.Create replaces an existing file; disposing the archive writes the zip and
            // closes the stream.
            using (var zip = new ZipArchive(new FileStream(path, FileMode.Create, FileAccess.Write), ZipArchiveMode.Create))
            {
                // The default types cover every .rels, .xml and .png entry; the overrides give the
                // main, styles, header and footer parts their own types.
                Add(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Default Extension=\"png\" ContentType=\"image/png\"/>"
                    + "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/>"
                    + "<Override PartName=\"/word/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml\"/>"
                    + "<Override PartName=\"/word/header1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml\"/>"
                    + "<Override PartName=\"/word/footer1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.footer+xml\"/></Types>");
                Add(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Add(zip, "word/_rels/document.xml.rels", relations.ToString());
                Add(zip, "word/document.xml", document);
                Add(zip, "word/styles.xml", styles);
                Add(zip, "word/header1.xml", header);
                Add(zip, "word/footer1.xml", footer);
                for (var i = 0; i < this.images.Count; i++)
                {
                    using (var stream = zip.CreateEntry("word/media/image" + i + ".png").Open())
                    {
                        stream.Write(this.images[i], 0, this.images[i].Length);
                    }
                }
            }
        }

        private static void Add(ZipArchive zip, string name, string xml)
        {
            // UTF8Encoding(false) writes no byte order mark, so the declaration is the first thing
            // in each entry.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
            {
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                writer.Write(xml);
            }
        }

        private static string Run(string text, string properties)
        {
            // Null text gives one empty run, and each '\n' becomes a w:br, so "A\nB" yields A, a
            // line break, then B in one run.
            var lines = (text ?? "").Split('\n');
            var result = new StringBuilder("<w:r>");
            if (properties.Length > 0)
            {
                result.Append("<w:rPr>").Append(properties).Append("</w:rPr>");
            }

            for (var i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    result.Append("<w:br/>");
                }

                // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, and
                // xml:space preserve keeps leading and trailing spaces.
                result.Append("<w:t xml:space=\"preserve\">").Append(SecurityElement.Escape(lines[i])).Append("</w:t>");
            }

            return result.Append("</w:r>").ToString();
        }

        /// <summary>
        /// The run properties in the order WordprocessingML requires: b, i, strike, color, sz, u.
        /// </summary>
        private static string Run(TableCellText text, bool bold, bool italic, bool underline, bool strike, string color = null, int size = 0)
        {
            var properties = new StringBuilder();
            // The flags add to the cell text's own style: a Bold text type or a true bold argument
            // both give w:b.
            if (bold || text.TextType == TextType.Bold)
            {
                properties.Append("<w:b/>");
            }

            if (italic || text.TextType == TextType.Italic)
            {
                properties.Append("<w:i/>");
            }

            if (strike || text.IsStrikethrough)
            {
                properties.Append("<w:strike/>");
            }

            if (color != null)
            {
                properties.Append("<w:color w:val=\"").Append(color).Append("\"/>");
            }

            // Size 0 writes no w:sz, which leaves the document default from styles.xml.
            if (size > 0)
            {
                properties.Append("<w:sz w:val=\"").Append(size).Append("\"/>");
            }

            if (underline || text.IsUnderline)
            {
                properties.Append("<w:u w:val=\"single\"/>");
            }

            return Run(text.Text, properties.ToString());
        }

        private static string Justification(BorderStyle2 alignment)
        {
            // Left, and any other alignment, writes nothing, which leaves the paragraph
            // left-aligned.
            switch (TextAlignment(alignment))
            {
                case BorderStyle2.Center:
                    return "<w:jc w:val=\"center\"/>";
                case BorderStyle2.Right:
                    return "<w:jc w:val=\"right\"/>";
                case BorderStyle2.Justify:
                    return "<w:jc w:val=\"both\"/>";
                default:
                    return "";
            }
        }

        private void WriteBlock(StringBuilder xml, Block block, int width)
        {
            if (block is HeadingBlock heading)
            {
                // Levels 0 and 1 use the title font and deeper levels the body font, plus max(0, 3
                // − level) points. With a 10-point body font, level 2 gives (10 + 1) × 2 = 22
                // half-points, and level 3 and below give 20.
                var size = (int)((this.FontSize(heading.Level <= 1 ? TextType.Title : TextType.Body) + Math.Max(0, 3 - heading.Level)) * 2);
                // keepNext holds the heading on the same page as the paragraph after it.
                xml.Append("<w:p><w:pPr><w:keepNext/><w:spacing w:before=\"240\" w:after=\"120\"/></w:pPr>")
                    .Append(Run(heading.Text, "<w:b/><w:sz w:val=\"" + size + "\"/>")).Append("</w:p>");
            }
            else if (block is ParagraphBlock paragraph)
            {
                var size = (int)(this.FontSize(paragraph.Style) * 2);
                xml.Append("<w:p><w:pPr>").Append(Justification(paragraph.Alignment)).Append("</w:pPr>");
                foreach (var run in paragraph.Runs)
                {
                    // Paragraph runs take their style flags only from their own text, and the
                    // paragraph style sets their size.
                    xml.Append(Run(run, false, false, false, false, null, size));
                }

                xml.Append("</w:p>");
            }
            else if (block is TableBlock table)
            {
                this.WriteTable(xml, table.Table, width);
            }
            else if (block is ImageBlock image)
            {
                // The bytes are stored now, and their index links the drawing to its media entry;
                // the docPr and cNvPr ids use index + 1, starting at 1.
                this.images.Add(ImageBytes(image.Image, ImageFormat.Png));
                var index = this.images.Count - 1;
                // 635 EMU make one twip (914400 per inch over 1440 twips). The scale is held to
                // 0.05–1, so at a full text width of 9026 and scale 0.5 the width is 4513 × 635 =
                // 2865755 EMU.
                long cx = (long)(width * Math.Min(1, Math.Max(0.05, image.Scale)) * 635);
                // The height keeps the image's aspect: an 800 × 600 image gives 2865755 × 600 /
                // 800 = 2149316 in integer division, and a zero width is treated as 1.
                long cy = cx * image.Image.Height / Math.Max(1, image.Image.Width);
                xml.AppendFormat("<w:p><w:r><w:drawing><wp:inline><wp:extent cx=\"{0}\" cy=\"{1}\"/><wp:docPr id=\"{2}\" name=\"Picture {2}\"/>", cx, cy, index + 1)
                    .Append("<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>")
                    .AppendFormat("<pic:nvPicPr><pic:cNvPr id=\"{0}\" name=\"image{1}.png\"/><pic:cNvPicPr/></pic:nvPicPr>", index + 1, index)
                    .AppendFormat("<pic:blipFill><a:blip r:embed=\"rIdI{0}\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>", index)
                    .AppendFormat("<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{0}\" cy=\"{1}\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr>", cx, cy)
                    .Append("</pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing></w:r></w:p>");
                if (!string.IsNullOrEmpty(image.Caption))
                {
                    xml.Append("<w:p>").Append(Run(image.Caption, "<w:i/><w:sz w:val=\"" + (int)(this.FontSize(TextType.Caption) * 2) + "\"/>")).Append("</w:p>");
                }
            }
            else if (block is SpaceBlock space)
            {
                // Height × 20 is used as an exact line height in twips, at least 20: a height of
                // 12 gives 240.
                xml.AppendFormat("<w:p><w:pPr><w:spacing w:before=\"0\" w:after=\"0\" w:line=\"{0}\" w:lineRule=\"exact\"/></w:pPr></w:p>", Math.Max(20, space.Height * 20));
            }
            else if (block is PageBreakBlock)
            {
                xml.Append("<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>");
            }
            else if (block is PanelBlock panel)
            {
                // The left share is truncated to whole twips: 9026 × 0.4 gives 3610, and the right
                // column gets the remaining 5416.
                var left = (int)(width * panel.LeftShare);
                xml.AppendFormat("<w:tbl><w:tblPr><w:tblW w:w=\"{0}\" w:type=\"dxa\"/></w:tblPr><w:tblGrid><w:gridCol w:w=\"{1}\"/><w:gridCol w:w=\"{2}\"/></w:tblGrid><w:tr>", width, left, width - left);
                foreach (var column in new[] { panel.Left, panel.Right })
                {
                    // Compared by reference to tell the two columns apart.
                    var columnWidth = column == panel.Left ? left : width - left;
                    xml.AppendFormat("<w:tc><w:tcPr><w:tcW w:w=\"{0}\" w:type=\"dxa\"/></w:tcPr>", columnWidth);
                    foreach (var item in column)
                    {
                        // Nested blocks get the column width less 216, so an image inside scales
                        // to that narrower width.
                        this.WriteBlock(xml, item, columnWidth - 216);
                    }

                    // Each cell ends with an empty paragraph, so it always has one, even when the
                    // column holds no blocks.
                    xml.Append("<w:p/></w:tc>");
                }

                xml.Append("</w:tr></w:tbl>");
            }
        }

        private void WriteTable(StringBuilder xml, ReportTable table, int width)
        {
            // A positive RelativeWidth, capped at 1, scales the width: 0.5 of 9026 gives 4513, and
            // four columns then get 4513 / 4 = 1128 twips each.
            var tableWidth = table.RelativeWidth > 0 ? (int)(width * Math.Min(1, table.RelativeWidth)) : width;
            var columnWidth = tableWidth / Math.Max(1, table.ColumnCount);
            var covered = CoveredCells(table);
            xml.AppendFormat("<w:tbl><w:tblPr><w:tblW w:w=\"{0}\" w:type=\"dxa\"/></w:tblPr><w:tblGrid>", tableWidth);
            for (var column = 0; column < table.ColumnCount; column++)
            {
                xml.AppendFormat("<w:gridCol w:w=\"{0}\"/>", columnWidth);
            }

            xml.Append("</w:tblGrid>");
            for (var row = 0; row < table.RowCount; row++)
            {
                xml.Append("<w:tr>");
                for (var column = 0; column < table.ColumnCount; column++)
                {
                    var owner = Owner(table, covered, row, column);
                    // A position whose owner lies in an earlier column is covered by that cell's
                    // gridSpan, so no w:tc is written for it.
                    if (owner.Item2 < column)
                    {
                        continue;
                    }

                    // The style is read from the owning cell, so merge continuations repeat its
                    // frame, shading and alignment.
                    var style = table.GetStyle(owner.Item1, owner.Item2);
                    // The span is cut at the last column: with 4 columns, JoinRight 3 in column 2
                    // gives 1, written as gridSpan 2 and a width of two columns.
                    var span = style != null ? Math.Min(style.JoinRight, table.ColumnCount - column - 1) : 0;
                    xml.AppendFormat("<w:tc><w:tcPr><w:tcW w:w=\"{0}\" w:type=\"dxa\"/>", columnWidth * (span + 1));
                    if (span > 0)
                    {
                        xml.AppendFormat("<w:gridSpan w:val=\"{0}\"/>", span + 1);
                    }

                    // A cell owned by a row above continues that vertical merge; the owner itself
                    // opens one with restart when JoinDown is positive.
                    if (owner.Item1 < row)
                    {
                        xml.Append("<w:vMerge/>");
                    }
                    else if (style != null && style.JoinDown > 0)
                    {
                        xml.Append("<w:vMerge w:val=\"restart\"/>");
                    }

                    if (this.IsFramed(style))
                    {
                        xml.Append("<w:tcBorders><w:top w:val=\"single\" w:sz=\"4\"/><w:left w:val=\"single\" w:sz=\"4\"/><w:bottom w:val=\"single\" w:sz=\"4\"/><w:right w:val=\"single\" w:sz=\"4\"/></w:tcBorders>");
                    }

                    if (style != null && style.BackColor.HasValue)
                    {
                        // The colour is written as RRGGBB hex: R 255, G 128, B 0 gives FF8000.
                        xml.AppendFormat("<w:shd w:val=\"clear\" w:color=\"auto\" w:fill=\"{0:X2}{1:X2}{2:X2}\"/>", style.BackColor.Value.R, style.BackColor.Value.G, style.BackColor.Value.B);
                    }
                    else if (table.Striped && row % 2 == 1)
                    {
                        // Without its own back colour, a striped table shades the odd rows, that
                        // is the second, fourth and so on.
                        xml.Append("<w:shd w:val=\"clear\" w:color=\"auto\" w:fill=\"F5F5F5\"/>");
                    }

                    xml.Append("</w:tcPr><w:p><w:pPr>").Append(Justification(style != null ? style.Alignment : BorderStyle2.Left)).Append("</w:pPr>");
                    // Only the owner's row gets text; vertical continuations keep just the empty
                    // paragraph.
                    if (owner.Item1 == row)
                    {
                        var color = style != null && style.ForeColor.HasValue ? string.Format("{0:X2}{1:X2}{2:X2}", style.ForeColor.Value.R, style.ForeColor.Value.G, style.ForeColor.Value.B) : null;
                        xml.Append(Run(table.GetText(row, column), IsBold(style), IsItalic(style), IsUnderline(style), IsStrikethrough(style), color));
                    }

                    xml.Append("</w:p></w:tc>");
                }

                xml.Append("</w:tr>");
            }

            // A paragraph after every table keeps the next block, another table included, from
            // following it directly.
            xml.Append("</w:tbl><w:p/>");
        }
    }
}
