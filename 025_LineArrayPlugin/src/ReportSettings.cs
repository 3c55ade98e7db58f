using System.Collections.Generic;
using System.Drawing;
using CellType = S4.Report.ReportModel.CellType;
using TextType = S4.Report.ReportModel.TextType;

/// <summary>
/// The file formats the report writer produces.
/// </summary>
public enum ReportFormat
{
    Pdf,
    Rtf,
    Html,
    Docx,
}

/// <summary>
/// One report format as the save dialog lists it: Extension and nqbv, the filter text.
/// </summary>
public class ReportSection2
{
    public ReportSection2(ReportFormat format)
    {
        this.Format = format;
    }

    public ReportFormat Format { get; private set; }

    public string Extension
    {
        get { return this.Format.ToString().ToLowerInvariant(); }
    }

    public string nqbv
    {
        get { return this.Format.ToString().ToUpperInvariant() + " document"; }
    }
}

public enum ReportAlignment
{
    Left,
    Center,
    Right,
}

/// <summary>
/// A page header or footer text. A header made from an alignment alone has no text.
/// </summary>
public class ReportHeader
{
    public ReportHeader(string text)
    {
        this.Text = text;
        this.Alignment = ReportAlignment.Left;
    }

    public ReportHeader(ReportAlignment alignment)
    {
        this.Text = "";
        this.Alignment = alignment;
    }

    public string Text { get; private set; }

    public ReportAlignment Alignment { get; private set; }
}

/// <summary>
/// The image of the title page, its scale (share of the page width), caption and tags.
/// </summary>
public class ReportImage
{
    public ReportImage(Bitmap image, float scale, string caption, List<string> tags)
    {
        this.Image = image;
        this.Scale = scale;
        this.Caption = caption;
        this.Tags = tags;
    }

    public Bitmap Image { get; private set; }

    public float Scale { get; private set; }

    public string Caption { get; private set; }

    public List<string> Tags { get; private set; }
}

/// <summary>
/// The look of one kind of table cell; khip Single draws a line around the cell.
/// </summary>
public class ReportCellStyle
{
    public BorderStyle2 khip { get; set; }
}

/// <summary>
/// The look of one kind of text; awxy is its font size in points.
/// </summary>
public class ReportTextStyle
{
    public float awxy { get; set; }
}

/// <summary>
/// The page header: aagy on the left, aagz on the right.
/// </summary>
public class ReportPageHeader
{
    public ReportHeader aagy { get; set; }

    public ReportHeader aagz { get; set; }
}

/// <summary>
/// The page footer text, aagx.
/// </summary>
public class ReportPageFooter
{
    public ReportHeader aagx { get; set; }
}

/// <summary>
/// The style sheet: cebz writes a title page, fftp numbers headings down to that level (0 = no
/// numbers), and the cell, text, header and footer styles.
/// </summary>
public class ReportStyleSheet
{
    public ReportStyleSheet()
    {
        this.cebz = true;
        this.CellStyles = new Dictionary<CellType, ReportCellStyle>();
        foreach (CellType type in System.Enum.GetValues(typeof(CellType)))
        {
            this.CellStyles[type] = new ReportCellStyle { khip = BorderStyle2.Single };
        }

        this.TextStyles = new Dictionary<TextType, ReportTextStyle>();
        foreach (TextType type in System.Enum.GetValues(typeof(TextType)))
        {
            this.TextStyles[type] = new ReportTextStyle { awxy = type == TextType.Title ? 14 : 10 };
        }

        this.fsbi = new ReportPageHeader();
        this.fsbj = new ReportPageFooter();
    }

    public bool cebz { get; set; }

    public int fftp { get; set; }

    public Dictionary<CellType, ReportCellStyle> CellStyles { get; private set; }

    public Dictionary<TextType, ReportTextStyle> TextStyles { get; private set; }

    public ReportPageHeader fsbi { get; private set; }

    public ReportPageFooter fsbj { get; private set; }
}

/// <summary>
/// Settings of one report: layp, the style sheet, and layq, the depth of the table of contents
/// (0 = none).
/// </summary>
public class ReportSettings
{
    private ReportSettings()
    {
        this.layp = new ReportStyleSheet();
        this.layq = 1;
    }

    public ReportStyleSheet layp { get; private set; }

    public int layq { get; set; }

    /// <summary>
    /// The default settings: a title page, a table of contents of the chapters, unnumbered
    /// headings, every cell framed, 10 pt text and 14 pt titles.
    /// </summary>
    public static ReportSettings jokv()
    {
        return new ReportSettings();
    }
}
