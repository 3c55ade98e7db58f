/*
 * Creates a SeverityMessagesReport for a message batch, passing the element factory given at
 * construction; the report itself null-checks both.
 */
namespace LineArrayPlugin
{
    internal class SeverityMessagesReportFactory : ITableBuilder
    {
        private readonly S4.Report.IElementFactory elementFactory;

        public SeverityMessagesReportFactory(S4.Report.IElementFactory elementFactory)
        {
            this.elementFactory = elementFactory;
        }

        public ReportSection CreateReport(IBatch messages)
        {
            return new SeverityMessagesReport(messages, this.elementFactory);
        }
    }
}
