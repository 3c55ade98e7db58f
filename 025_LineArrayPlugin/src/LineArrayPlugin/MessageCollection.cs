namespace LineArrayPlugin
{
    /// <summary>
    /// The report element factory that one source's chapter and its severity messages report
    /// share: every call returns a new, empty element.
    /// </summary>
    internal class MessageCollection : S4.Report.IElementFactory
    {
        public TableModel CreateTable(int rows, int columns)
        {
            return new TableModel(rows, columns);
        }

        public ReportBlock CreateBlock()
        {
            return new ReportBlock();
        }
    }
}
