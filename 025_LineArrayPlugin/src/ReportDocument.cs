/*
 * Builds a report section from a stack of nested sections whose items are deferred element
 * factories. Paragraphs, images and tables go into the section on top of the stack. StartSection
 * pushes a titled section, and EndSection pops it and adds a factory for a ReportBlock to the
 * parent. Tables are handed back for filling and are configured only when content is materialized.
 * ReportContent evaluates the top section's factories once and caches the list, so anything added
 * afterwards is not seen.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using S4.Plugin.Report;

    internal class ReportDocument : ReportSection, IReportContent
    {
        private readonly Stack<Section>          sections = new Stack<Section>();
        private readonly ITableFactory           tableFactory;
        private          List<IReportElement>    content;
        private          bool                    inSection;

        public ReportDocument(ITableFactory tableFactory)
        {
            this.tableFactory = tableFactory;
            // The untitled root section is never popped, so AddElement always has a section to add
            // to.
            this.sections.Push(new Section(""));
        }

        public bool InSection
        {
            get
            {
                return this.inSection;
            }

            private set
            {
                this.inSection = value;
            }
        }

        public void StartSection(string title)
        {
            this.sections.Push(new Section(title));
            this.InSection = true;
        }

        public void EndSection()
        {
            // With only the root left, the call does nothing, so extra EndSection calls are
            // ignored.
            if (this.sections.Count == 1)
            {
                return;
            }

            var completedSection = this.sections.Pop();
            // The closed section's items are evaluated only when its parent is materialized, so
            // tables inside it are configured at that point.
            Func<IReportElement> func = () =>
            {
                var encapsulators = completedSection.Items.Select(g => g()).ToList();
                return new ReportBlock(completedSection.Title, encapsulators);
            };

            this.AddElement(func);
        }

        public void AddParagraph(IEnumerable<string> lines, Alignment alignment = Alignment.Left)
        {
            this.AddParagraph(lines.Select(v => new TextBlock(v)), alignment);
        }

        public void AddParagraph(IEnumerable<TextBlock> blocks, Alignment alignment = Alignment.Left)
        {
            var para = new CaptionText(blocks.Select(y => ReportFormatMapper.ToTextElement(y)).ToList())
            {
                Alignment = ReportFormatMapper.ToCellAlignment(alignment),
            };

            this.AddElement(para);
        }

        public void AddImage(Image image, string caption, double scale = 1.0)
        {
            var img = new ImageElement(image, caption, (float)scale);
            this.AddElement(img);
        }

        public void AddParagraph(string text, Alignment alignment = Alignment.Left)
        {
            this.AddParagraph(new[] { text }, alignment);
        }

        /// <summary>
        /// The caller can keep filling the returned table after this call, because Configure and
        /// GetTable run only when the factory is evaluated.
        /// </summary>
        public ITable AddTable(int rows, int columns)
        {
            var tableProxy = this.tableFactory.CreateTable(rows, columns);
            Func<IReportElement> func = () =>
            {
                tableProxy.Configure();
                return tableProxy.GetTable();
            };

            this.AddElement(func);
            return tableProxy;
        }

        private void AddElement(IReportElement element)
        {
            this.sections.Peek().Items.Add(() => element);
        }

        private void AddElement(Func<IReportElement> elementFactory)
        {
            this.sections.Peek().Items.Add(elementFactory);
        }
        
        protected override ICollection<IReportElement> ReportContent()
        {
            // Materializes the section on top of the stack; if sections are still open, that is
            // the innermost one. The first result is cached and returned on later calls.
            return this.content ?? (this.content = this.sections.Peek().Items.Select(o => o()).ToList());
        }

        protected override IEnumerable<string> Tags()
        {
            return new string[0];
        }

        /// <summary>
        /// A title plus the ordered element factories added while the section was on top of the
        /// stack.
        /// </summary>
        private class Section
        {
            public Section(string title)
            {
                this.Title = title;
                this.Items = new List<Func<IReportElement>>();
            }

            internal string Title { get; private set; }

            internal List<Func<IReportElement>> Items { get; private set; }
        }
    }
}
