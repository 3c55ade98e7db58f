namespace S4.Report.ReportModel
{
    /// <summary>
    /// The kind of a report table cell; the report settings hold one cell style per kind.
    /// </summary>
    public enum CellType
    {
        None,
        Normal,
        Bold,
        Italic,
        Underline,
        Strikethrough,
        Highlighted,
        Heading,
        Head,
        Header,
        OuterRowHeader,
        NewLine,
        Hint,
        Unit,
        Error,
        Warning,
        Info,
    }

    /// <summary>
    /// The kind of a report text; the report settings hold one text style per kind.
    /// </summary>
    public enum TextType
    {
        Normal,
        Bold,
        Italic,
        Body,
        Caption,
        Title,
    }
}
