namespace S4.Plugin.Report
{
    using System.Collections.Generic;
    using System.Drawing;

    public enum Alignment
    {
        Left,
        Center,
        Right,
        Justify,
    }

    /// <summary>
    /// How a table cell's text is shown. Text is the default.
    /// </summary>
    public enum CellFormat
    {
        Text,
        Number,
        Date,
        DateTime,
        Bold,
        Title,
        Raw,
    }

    public enum TextFormat
    {
        Normal,
        Bold,
        Italic,
        Underline,
        Strikethrough,
    }

    /// <summary>
    /// A run of paragraph text with one format.
    /// </summary>
    public class TextBlock
    {
        public TextBlock(string text, TextFormat format = TextFormat.Normal)
        {
            this.Text = text;
            this.Format = format;
        }

        public string Text { get; private set; }

        public TextFormat Format { get; private set; }
    }

    /// <summary>
    /// One cell of a plugin's report table; each setter returns the cell for chaining.
    /// </summary>
    public interface ICell
    {
        ICell SetContent(string content);

        ICell SetAlignment(Alignment alignment);

        ICell SetFormat(CellFormat format);

        ICell SetJoinRight(int count);

        ICell SetJoinDown(int count);
    }

    /// <summary>
    /// A plugin's report table: its cells, and a fixed width or evenly spaced columns.
    /// </summary>
    public interface ITable
    {
        ICell Cell(int row, int column);

        void SetWidth(double width);

        void ForceEvenlySpacedColumns();
    }

    /// <summary>
    /// The report content a plugin writes into: sections, paragraphs, images and tables, in order.
    /// </summary>
    public interface IReportContent
    {
        bool InSection { get; }

        void StartSection(string title);

        void EndSection();

        void AddParagraph(string text, Alignment alignment = Alignment.Left);

        void AddParagraph(IEnumerable<string> lines, Alignment alignment = Alignment.Left);

        void AddParagraph(IEnumerable<TextBlock> blocks, Alignment alignment = Alignment.Left);

        void AddImage(Image image, string caption, double scale = 1.0);

        ITable AddTable(int rows, int columns);
    }

    /// <summary>
    /// A plugin model (registered as "AdditionalReportContent") that adds its own content to a
    /// source's report chapter.
    /// </summary>
    public interface IAdditionalSectionContent
    {
        void Provide(IReportContent content);
    }
}
