/*
 * Turns a tree of report sections into a flat list of blocks and hands that list to the writer for
 * the chosen format. ReportLayout walks the tree depth first from the root. It skips any section
 * with an excluded tag, turns titled blocks into numbered headings and records each heading as it
 * goes. Only after the body is built does it put the optional title image and the table of
 * contents in front, because the contents need the recorded headings. The blocks are plain data,
 * and each writer reads them in list order.
 */
namespace S4.Report
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using S4.Report.ReportModel;

    /// <summary>
    /// Writes a report: builds the content of the root section and of every section it refers
    /// to, leaves out the sections whose tags are excluded, and writes the file in the chosen
    /// format. skwq lists the formats.
    /// </summary>
    public class ReportDocument
    {
        /// <summary>
        /// Builds a new list on every read, with one entry per format in the order Pdf, Rtf, Html,
        /// Docx.
        /// </summary>
        public IEnumerable<ReportSection2> skwq
        {
            get
            {
                return new[] { ReportFormat.Pdf, ReportFormat.Rtf, ReportFormat.Html, ReportFormat.Docx }
                    .Select(f => new ReportSection2(f)).ToList();
            }
        }

        public void aiel(string path, ReportSection2 format, IEnumerable<string> excludedTags, ReportSection root, ReportSettings settings, ReportImage titleImage)
        {
            // The layout is built once, before the format is chosen, so every writer gets the same
            // blocks.
            var blocks = new ReportLayout(settings, excludedTags).Build(root, titleImage);
            switch (format.Format)
            {
                case ReportFormat.Html:
                    new HtmlReportWriter(settings).Write(path, blocks);
                    break;
                case ReportFormat.Rtf:
                    new RtfReportWriter(settings).Write(path, blocks);
                    break;
                case ReportFormat.Docx:
                    new DocxReportWriter(settings).Write(path, blocks);
                    break;
                // Any format other than Html, Rtf or Docx, Pdf included, falls through to the PDF
                // writer.
                default:
                    new PdfReportWriter(settings).Write(path, blocks);
                    break;
            }
        }
    }

    /// <summary>
    /// One piece of the written report, in reading order.
    /// </summary>
    internal abstract class Block
    {
    }

    internal class HeadingBlock : Block
    {
        /// <summary>
        /// Starts at 1 for a titled block directly under the root; Text already holds the number
        /// prefix when numbering applies.
        /// </summary>
        public int Level;
        public string Text;
    }

    internal class ParagraphBlock : Block
    {
        public IList<TableCellText> Runs;
        public BorderStyle2 Alignment;
        public TextType Style;
    }

    internal class TableBlock : Block
    {
        public ReportTable Table;
    }

    internal class ImageBlock : Block
    {
        public Image Image;
        public string Caption;
        public float Scale;
    }

    internal class SpaceBlock : Block
    {
        public int Height;
    }

    internal class PageBreakBlock : Block
    {
    }

    internal class PanelBlock : Block
    {
        public double LeftShare;
        public List<Block> Left = new List<Block>();
        public List<Block> Right = new List<Block>();
    }

    /// <summary>
    /// Turns the element tree into blocks: a titled block becomes a heading one level below its
    /// parent's, numbered down to fftp levels; the title page (cebz) and the table of contents
    /// (headings down to layq levels) come first.
    /// </summary>
    internal class ReportLayout
    {
        private readonly ReportSettings settings;
        private readonly HashSet<string> excluded;
        /// <summary>
        /// The current number at each heading depth, with index 0 for level 1; it is shared across
        /// the whole walk, so numbering runs on through referenced sections.
        /// </summary>
        private readonly List<int> numbers = new List<int>();
        /// <summary>
        /// Every heading in the order it was made, including those inside panels; Build filters
        /// this list for the table of contents.
        /// </summary>
        private readonly List<HeadingBlock> headings = new List<HeadingBlock>();

        public ReportLayout(ReportSettings settings, IEnumerable<string> excludedTags)
        {
            this.settings = settings;
            // A null tag list means nothing is excluded.
            this.excluded = new HashSet<string>(excludedTags ?? new string[0]);
        }

        public List<Block> Build(ReportSection root, ReportImage titleImage)
        {
            var body = new List<Block>();
            this.AddSection(root, 0, body);
            var result = new List<Block>();
            // The title page is written only when cebz is set and an image is given; its page
            // break keeps it apart from the contents.
            if (this.settings.layp.cebz && titleImage != null)
            {
                result.Add(new ImageBlock { Image = titleImage.Image, Caption = titleImage.Caption, Scale = titleImage.Scale });
                result.Add(new PageBreakBlock());
            }

            // Only headings with Level up to layq go into the contents; when layq is below 1 the
            // list is empty and neither contents nor their page break appear.
            var contents = this.headings.Where(h => h.Level <= this.settings.layq).ToList();
            if (contents.Count > 0)
            {
                foreach (var heading in contents)
                {
                    // Indents by four spaces per level below the first, so a level 3 heading gets
                    // 8 spaces.
                    var indent = new string(' ', 4 * (heading.Level - 1));
                    result.Add(Paragraph(indent + heading.Text, TextType.Body));
                }

                result.Add(new PageBreakBlock());
            }

            result.AddRange(body);
            return result;
        }

        private static ParagraphBlock Paragraph(string text, TextType style)
        {
            return new ParagraphBlock { Runs = new List<TableCellText> { new TableCellText(text) }, Alignment = BorderStyle2.Left, Style = style };
        }

        private void AddSection(ReportSection section, int level, List<Block> target)
        {
            // One excluded tag drops the whole section, together with every section it refers to
            // and every heading in it, so those headings also leave the contents and are not
            // numbered.
            if (section.GetTags().Any(this.excluded.Contains))
            {
                return;
            }

            foreach (var element in section.GetContent())
            {
                this.AddElement(element, level, target);
            }
        }

        private void AddElement(IReportElement element, int level, List<Block> target)
        {
            if (element is SectionReference reference)
            {
                // A referenced section keeps the current level and takes no heading of its own, so
                // its titled blocks sit at the same depth as the referrer's.
                this.AddSection(reference.Section, level, target);
            }
            else if (element is ReportBlock block)
            {
                var inner = level;
                // Only a block with a title adds a level; untitled blocks pass their children
                // through at the same level, so nesting by itself does not deepen headings.
                if (!string.IsNullOrEmpty(block.Title))
                {
                    inner = level + 1;
                    target.Add(this.Heading(inner, block.Title));
                }

                foreach (var item in block.Items)
                {
                    this.AddElement(item, inner, target);
                }
            }
            else if (element is ReportPanel panel)
            {
                // Both columns are walked at the panel's own level into separate lists, so
                // headings inside them still number in sequence, left column before right.
                var result = new PanelBlock { LeftShare = panel.LeftShare };
                foreach (var item in panel.LeftColumn.Items)
                {
                    this.AddElement(item, level, result.Left);
                }

                foreach (var item in panel.RightColumn.Items)
                {
                    this.AddElement(item, level, result.Right);
                }

                target.Add(result);
            }
            else if (element is ReportColumnBlock column)
            {
                foreach (var item in column.Items)
                {
                    this.AddElement(item, level, target);
                }
            }
            else if (element is ReportTable table)
            {
                target.Add(new TableBlock { Table = table });
            }
            else if (element is ImageElement image)
            {
                // An image element without an image adds nothing.
                if (image.Image != null)
                {
                    target.Add(new ImageBlock { Image = image.Image, Caption = image.Caption, Scale = image.Scale });
                }
            }
            else if (element is CaptionText text)
            {
                target.Add(new ParagraphBlock { Runs = text.Texts, Alignment = text.Alignment, Style = TextType.Body });
            }
            else if (element is NoDataNotice space)
            {
                target.Add(new SpaceBlock { Height = space.Height });
            }
            else if (element is ReportHeader2)
            {
                // Adds a page break only when something precedes it in the same list and that is
                // not already a break, so the list never starts with one or gets two in a row.
                if (target.Count > 0 && !(target[target.Count - 1] is PageBreakBlock))
                {
                    target.Add(new PageBreakBlock());
                }
            }
        }

        private HeadingBlock Heading(int level, string title)
        {
            // Grows the counter list to the heading's depth with zeros. For example, from empty,
            // Heading(1) gives [1] and "1 A", Heading(2) gives [1,1] and "1.1 B", and another
            // Heading(2) gives [1,2] and "1.2 C".
            while (this.numbers.Count < level)
            {
                this.numbers.Add(0);
            }

            this.numbers[level - 1]++;
            // Resets the deeper counters, so after [1,2] a Heading(1) gives [2,0], and the next
            // Heading(2) gives "2.1" rather than "2.3".
            for (var i = level; i < this.numbers.Count; i++)
            {
                this.numbers[i] = 0;
            }

            var text = title;
            // Levels deeper than fftp still advance the counters but show the bare title.
            if (level <= this.settings.layp.fftp)
            {
                text = string.Join(".", this.numbers.Take(level)) + " " + title;
            }

            var heading = new HeadingBlock { Level = level, Text = text };
            this.headings.Add(heading);
            return heading;
        }
    }
}
