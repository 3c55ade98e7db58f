using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CellType = S4.Report.ReportModel.CellType;
using TextType = S4.Report.ReportModel.TextType;

/// <summary>
/// One piece of report content: a block, a panel, a table, a text, an image, a spacer, a page
/// break or a reference to another section.
/// </summary>
public interface IReportElement
{
}

/// <summary>
/// An element that may stand as a chapter of the report.
/// </summary>
public interface IChapterElement : IReportElement
{
}

/// <summary>
/// Base of the report's own elements.
/// </summary>
public abstract class ReportItem : IReportElement
{
}

/// <summary>
/// A part of the report that builds its content when the report is written. Tags name the part,
/// so a writer can leave tagged parts out.
/// </summary>
public abstract class ReportSection
{
    public ICollection<IReportElement> GetContent()
    {
        return this.ReportContent();
    }

    public IEnumerable<string> GetTags()
    {
        return this.Tags();
    }

    protected abstract ICollection<IReportElement> ReportContent();

    protected abstract IEnumerable<string> Tags();
}

/// <summary>
/// Puts the content of another section in place, built when the report is written.
/// </summary>
public class SectionReference : ReportItem, IChapterElement
{
    public SectionReference(ReportSection section)
    {
        this.Section = section;
    }

    public ReportSection Section { get; private set; }
}

/// <summary>
/// A titled block of elements, in the order they were added. Add, AddElement, Append and ocfh
/// all add at the end.
/// </summary>
public class ReportBlock : ReportItem
{
    private readonly List<IReportElement> items = new List<IReportElement>();

    public ReportBlock()
        : this("", new IReportElement[0])
    {
    }

    public ReportBlock(string title, IEnumerable<IReportElement> items)
    {
        this.Title = title;
        this.items.AddRange(items);
    }

    public string Title { get; set; }

    public string berr
    {
        get { return this.Title; }
        set { this.Title = value; }
    }

    public IList<IReportElement> Items
    {
        get { return this.items; }
    }

    public void Add(IReportElement element)
    {
        this.items.Add(element);
    }

    public void AddElement(IReportElement element)
    {
        this.Add(element);
    }

    public void Append(IReportElement element)
    {
        this.Add(element);
    }

    public void ocfh(IReportElement element)
    {
        this.Add(element);
    }

    public void ocfh(IEnumerable<IReportElement> elements)
    {
        this.items.AddRange(elements);
    }
}

/// <summary>
/// One column of a panel, its elements top to bottom.
/// </summary>
public class ReportColumnBlock : ReportItem
{
    private readonly List<IReportElement> items = new List<IReportElement>();

    public IList<IReportElement> Items
    {
        get { return this.items; }
    }

    public void Add(IReportElement element)
    {
        this.items.Add(element);
    }

    public void Append(IReportElement element)
    {
        this.Add(element);
    }

    public void arhm(IReportElement element)
    {
        this.Add(element);
    }
}

/// <summary>
/// Two columns side by side; the left one takes the given share of the width (0.5 = half).
/// opif is the left column, opig the right one.
/// </summary>
public class ReportPanel : ReportItem
{
    public ReportPanel(double leftShare)
    {
        this.LeftShare = leftShare;
        this.LeftColumn = new ReportColumnBlock();
        this.RightColumn = new ReportColumnBlock();
    }

    public double LeftShare { get; private set; }

    public ReportColumnBlock LeftColumn { get; private set; }

    public ReportColumnBlock RightColumn { get; private set; }

    public ReportColumnBlock opif
    {
        get { return this.LeftColumn; }
    }

    public ReportColumnBlock opig
    {
        get { return this.RightColumn; }
    }
}

/// <summary>
/// An image with its caption, drawn at the given share of the available width (1 = full).
/// </summary>
public class ImageElement : ReportItem
{
    public ImageElement(Image image, string caption, float scale = 1f)
    {
        this.Image = image;
        this.Caption = caption;
        this.Scale = scale;
    }

    public Image Image { get; private set; }

    public string Caption { get; private set; }

    public float Scale { get; private set; }
}

/// <summary>
/// A paragraph made of text runs.
/// </summary>
public class CaptionText : ReportItem
{
    public CaptionText(IEnumerable<TableCellText> texts)
    {
        this.Texts = texts.ToList();
        this.Alignment = BorderStyle2.Left;
    }

    public IList<TableCellText> Texts { get; private set; }

    public BorderStyle2 Alignment { get; set; }
}

/// <summary>
/// Vertical space of the given height in points between two elements.
/// </summary>
public class NoDataNotice : ReportItem
{
    public NoDataNotice(int height)
    {
        this.Height = height;
    }

    public int Height { get; private set; }
}

/// <summary>
/// Starts a new page; the page header is written above what follows.
/// </summary>
public class ReportHeader2 : ReportItem
{
}

/// <summary>
/// A run of text in a cell or paragraph, with its emphasis.
/// </summary>
public class TableCellText
{
    public TableCellText(string text)
    {
        this.Text = text ?? "";
        this.TextType = TextType.Normal;
    }

    public string Text { get; private set; }

    public bool IsUnderline { get; set; }

    public bool IsStrikethrough { get; set; }

    public TextType TextType { get; set; }
}

/// <summary>
/// Text alignment (Left, Center, Right, Justify) and line emphasis (Bold, Single border) of a
/// cell or paragraph.
/// </summary>
public enum BorderStyle2
{
    Left,
    Center,
    Right,
    Justify,
    Bold,
    Single,
}

/// <summary>
/// How a table takes its width: from its content, fixed, or as content aligned left.
/// </summary>
public enum TableLayout
{
    Auto,
    Fixed,
    Left,
}

/// <summary>
/// The look of one cell: its kind, colours, alignment and how many cells to the right and below
/// it spans.
/// </summary>
public class TableCellStyle
{
    public TableCellStyle(CellType cellType)
    {
        this.CellType = cellType;
        this.Alignment = BorderStyle2.Left;
    }

    public TableCellStyle(Color backColor, Color foreColor, BorderStyle2 style)
        : this(CellType.None)
    {
        this.BackColor = backColor;
        this.ForeColor = foreColor;
        this.Alignment = style;
    }

    public CellType CellType { get; private set; }

    public Color? BackColor { get; private set; }

    public Color? ForeColor { get; private set; }

    public BorderStyle2 Alignment { get; set; }

    public int JoinRight { get; set; }

    public int JoinDown { get; set; }
}
