/*
 * Exported factory that gives each new ReportDocument the table factory it was constructed with,
 * so every document builds its tables the same way.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class ReportDocumentFactory : IFactory
    {
        private ITableFactory tableFactory;

        public ReportDocumentFactory(ITableFactory tableFactory)
        {
            this.tableFactory = tableFactory;
        }

        public ReportDocument CreateDocument()
        {
            return new ReportDocument(this.tableFactory);
        }
    }
}
