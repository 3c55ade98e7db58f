/*
 * Exported factory that creates ReportTableWriter instances sharing one element factory and one
 * cell factory, so each new table gets its model and its cells from the injected components. The
 * row and column counts pass straight through to the writer.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ReportTableFactory : ITableFactory
    {
        private readonly S4.Report.IElementFactory elementFactory;
        private readonly ICellFactory cellFactory;

        public ReportTableFactory(S4.Report.IElementFactory elementFactory, ICellFactory cellFactory)
        {
            this.cellFactory = cellFactory;
            this.elementFactory = elementFactory;
        }

        public ITableWriterCell CreateTable(int rows, int columns)
        {
            return new ReportTableWriter(rows, columns, this.elementFactory, this.cellFactory);
        }
    }
}
