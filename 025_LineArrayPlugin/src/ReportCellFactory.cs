/*
 * Exported factory that creates one ReportCell per requested position, bound to the given table
 * model.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class ReportCellFactory : ICellFactory
    {
        public ICellWriter CreateCell(int row, int column, TableModel table)
        {
            return new ReportCell(row, column, table);
        }
    }
}
