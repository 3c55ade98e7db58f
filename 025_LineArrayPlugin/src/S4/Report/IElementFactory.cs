namespace S4.Report
{
    /// <summary>
    /// Creates the report elements that the report sections fill.
    /// </summary>
    public interface IElementFactory
    {
        TableModel CreateTable(int rows, int columns);

        ReportBlock CreateBlock();
    }
}
