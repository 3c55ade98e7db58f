namespace S4.SoundSources.DllInterfaceTypes
{
    using System.Collections.Generic;
    using SpeakerBundles;

    /// <summary>
    /// The kind of a cell in a sound source plugin's report table.
    /// </summary>
    public enum CellType
    {
        Normal,
        Heading,
        Title,
        Unit,
        NewLine,
    }

    /// <summary>
    /// One cell of a sound source plugin's report table.
    /// </summary>
    public class Cell
    {
        public Cell(string content, CellType cellType)
        {
            this.Content = content;
            this.CellType = cellType;
        }

        public string Content { get; private set; }

        public CellType CellType { get; private set; }
    }

    /// <summary>
    /// A heading of a plugin's report; Position orders it among the other report parts.
    /// </summary>
    public interface IReportHeading
    {
        int Position { get; }

        string Text { get; }
    }

    public interface IReportParagraph
    {
        int Position { get; }

        string Text { get; }
    }

    public interface IReportImage
    {
        int Position { get; }

        IImageResource Image { get; }

        string Description { get; }
    }

    /// <summary>
    /// A plugin's report table; Cells holds Rows x Columns cells row by row.
    /// </summary>
    public interface IReportTable
    {
        int Position { get; }

        int Rows { get; }

        int Columns { get; }

        IList<Cell> Cells { get; }
    }

    /// <summary>
    /// One column of a multi-column part: its images, paragraphs and tables.
    /// </summary>
    public interface IReportColumn
    {
        IEnumerable<IReportImage> Images { get; }

        IEnumerable<IReportParagraph> Paragraphs { get; }

        IEnumerable<IReportTable> Tables { get; }
    }

    public interface IReportMulticolumn
    {
        int Position { get; }

        IEnumerable<IReportColumn> Columns { get; }
    }
}
