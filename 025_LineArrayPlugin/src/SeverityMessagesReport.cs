/*
 * Report section that lists the messages of a batch in a table. When there are messages, the table
 * has two header rows plus one row per message: a bold title spanning both columns, bold severity
 * and message headers, then each message's severity label and text. When there are none, a 2 by 1
 * table holds the title and a no-messages line. The table is rebuilt and stored in the field on
 * each ReportContent call.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using BRASATRA.Focus;
    using BRASATRA.Focus.DerivedModel;
    using S4.Report.ReportModel;

    internal class SeverityMessagesReport : ReportSection
    {
        private readonly IBatch          messages;
        private readonly S4.Report.IElementFactory elementFactory;
        private TableModel               table;

        public SeverityMessagesReport(IBatch messages, S4.Report.IElementFactory elementFactory)
        {
            Guard.NotNull(messages, "messagesProvider");
            Guard.NotNull(elementFactory, "elementFactory");
            this.elementFactory = elementFactory;
            this.messages = messages;
        }

        protected override ICollection<IReportElement> ReportContent()
        {
            // Items is enumerated several times (here, in CreateTable and in WriteRows), so it
            // must yield the same messages each time for the row count to match.
            if (this.messages.Items.Any())
            {
                this.CreateTable();
                this.WriteHeader();
                this.WriteRows();
            }
            else
            {
                this.table = this.elementFactory.CreateTable(2, 1);
                this.WriteCell(0, 0, Strings.MessagesTitle, CellType.Bold);
                this.WriteCell(1, 0, Strings.NoMessages);
            }

            return new[] { this.table };
        }

        private void WriteRows()
        {
            // Starts after the title and header rows; three messages fill rows 2 to 4 of a 5-row
            // table.
            var rowIndex = 2;
            foreach (var message in this.messages.Items)
            {
                var severity = message.Severity;
                this.WriteSeverity(rowIndex, 0, severity);
                this.WriteCell(rowIndex, 1, message.Message);
                rowIndex++;
            }
        }

        private void WriteHeader()
        {
            this.table.SetText(0, 0, new TableCellText(Strings.MessagesTitle));
            // JoinRight = 1 spans the title across the second column.
            this.table.SetStyle(0, 0, new TableCellStyle(CellType.Bold) { JoinRight = 1 });
            this.WriteCell(1, 0, Strings.SeverityHeader, CellType.Bold);
            this.WriteCell(1, 1, Strings.MessageHeader, CellType.Bold);
        }

        private void CreateTable()
        {
            this.table = this.elementFactory.CreateTable(2 + this.messages.Items.Count(), 2);
        }

        private void WriteSeverity(int row, int column, Severity severity)
        {
            var text         = "";
            var cellType     = CellType.None;
            // Error and InProgress get strikethrough, and the other listed severities stay plain.
            // Any other value throws ArgumentOutOfRangeException, which aborts the whole report.
            switch (severity)
            {
                case Severity.Error:
                    text = Strings.SeverityError;
                    cellType = CellType.Strikethrough;
                    break;
                case Severity.InProgress:
                    text = Strings.SeverityInProgress;
                    cellType = CellType.Strikethrough;
                    break;
                case Severity.Info:
                    text = Strings.SeverityInfo;
                    cellType = CellType.None;
                    break;
                case Severity.Success:
                    text = Strings.SeveritySuccess;
                    cellType = CellType.None;
                    break;
                case Severity.Warning:
                    text = Strings.SeverityWarning;
                    cellType = CellType.None;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(paramName: nameof(severity), actualValue: severity, message: null);
            }
            this.WriteCell(row, column, text, cellType);
        }

        /// <summary>
        /// Writes text and style together; the style defaults to CellType.None.
        /// </summary>
        private void WriteCell(int row, int column, string text, CellType cellType = CellType.None)
        {
            this.table.SetText(row, column, new TableCellText(text));
            this.table.SetStyle(row, column, new TableCellStyle(cellType));
        }

        protected override IEnumerable<string> Tags()
        {
            return new string[0];
        }
    }
}
