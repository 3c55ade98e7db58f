/// <summary>
/// A report table: rows x columns cells, each with its text and style. A cell never written has
/// empty text and no style. SetText, SetCellText, SetCell and oahf write a text; SetStyle,
/// SetCellStyle and oahe a style.
/// </summary>
public class ReportTable : ReportItem, IChapterElement
{
    private readonly TableCellText[,] texts;
    private readonly TableCellStyle[,] styles;

    public ReportTable(int rows, int columns)
    {
        this.texts = new TableCellText[rows, columns];
        this.styles = new TableCellStyle[rows, columns];
        this.WidthMode = TableLayout.Auto;
    }

    public int RowCount
    {
        get { return this.texts.GetLength(0); }
    }

    public int ColumnCount
    {
        get { return this.texts.GetLength(1); }
    }

    public int ouml
    {
        get { return this.RowCount; }
    }

    /// <summary>
    /// The fixed width, used when WidthMode is Fixed.
    /// </summary>
    public double Width { get; set; }

    /// <summary>
    /// The share of the page body or container width the table takes (1 = all of it); 0 leaves
    /// the width to the content.
    /// </summary>
    public double RelativeWidth { get; set; }

    public double oumk
    {
        get { return this.RelativeWidth; }
        set { this.RelativeWidth = value; }
    }

    public TableLayout WidthMode { get; set; }

    public TableLayout Layout { get; set; }

    public bool EvenlySpacedColumns { get; set; }

    /// <summary>
    /// Rows are shaded alternately.
    /// </summary>
    public bool Striped { get; set; }

    /// <summary>
    /// Space is shown between the inner rows and columns.
    /// </summary>
    public bool InnerSpacing { get; set; }

    public bool oumj
    {
        get { return this.InnerSpacing; }
        set { this.InnerSpacing = value; }
    }

    public double BorderWidth { get; set; }

    /// <summary>
    /// The table is shrunk to the page width when it is wider.
    /// </summary>
    public bool FitToPage { get; set; }

    public TableCellText GetText(int row, int column)
    {
        return this.texts[row, column] ?? new TableCellText("");
    }

    public TableCellStyle GetStyle(int row, int column)
    {
        return this.styles[row, column];
    }

    public void SetText(int row, int column, TableCellText text)
    {
        this.texts[row, column] = text;
    }

    public void SetCellText(int row, int column, TableCellText text)
    {
        this.SetText(row, column, text);
    }

    public void SetCell(int row, int column, TableCellText text)
    {
        this.SetText(row, column, text);
    }

    public void oahf(int row, int column, TableCellText text)
    {
        this.SetText(row, column, text);
    }

    public void SetStyle(int row, int column, TableCellStyle style)
    {
        this.styles[row, column] = style;
    }

    public void SetCellStyle(int row, int column, TableCellStyle style)
    {
        this.SetStyle(row, column, style);
    }

    public void oahe(int row, int column, TableCellStyle style)
    {
        this.SetStyle(row, column, style);
    }
}

/// <summary>
/// The table the element factory creates for the plugin report tables and the messages report.
/// </summary>
public class TableModel : ReportTable
{
    public TableModel(int rows, int columns)
        : base(rows, columns)
    {
    }
}
