/*
 * Builds a two-column label/value table describing a source level's channel settings. The status
 * row is always present, while gain, delay and polarity rows appear only when the level is not
 * bypassed. Rows are first gathered as string arrays, then copied into a table whose first row and
 * first column are bold.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using BRASATRA.Focus;
    using S4.Report.ReportModel;

    internal class ChannelSettingsReport
    {
        private readonly SourceLevel sourceLevel;

        public ChannelSettingsReport(SourceLevel sourceLevel)
        {
            this.sourceLevel = sourceLevel;
        }

        public global::ReportTable BuildSettingsTable()
        {
            var dataComponents = new List<string[]>();

            // The status row is added unconditionally, so dataComponents[0] always exists when the
            // table is sized below.
            dataComponents.Add(new string[] { Strings.StatusLabel + ":", this.sourceLevel.IsBypassed ? Strings.Bypassed : Strings.Active });

            if (!this.sourceLevel.IsBypassed)
            {
                dataComponents.Add(new string[] { Strings.GainLabel + ":", this.sourceLevel.Gain.DB.ToString("0.0") + " dB" });
                // Delay is multiplied by 1000 and labelled ms, so it is read in seconds; for
                // example, 0.0125 is shown as "12.500 ms".
                dataComponents.Add(new string[] { Strings.DelayLabel + ":", (this.sourceLevel.Delay * 1000).ToString("0.000") + " ms" });
                dataComponents.Add(new string[] { Strings.PolarityLabel + ":", this.sourceLevel.IsInverted ? "Inverted" : "Normal" });
            }

            // The column count comes from the first row, and every row added above has exactly two
            // entries.
            var table = new global::ReportTable(dataComponents.Count, dataComponents[0].Length);

            for (var rowIndex = 0; rowIndex < table.RowCount; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < dataComponents[rowIndex].Length; columnIndex++)
                {
                    // Bolds the whole first row (the status row) and the label column of every
                    // row.
                    if (columnIndex == 0 || rowIndex == 0)
                    {
                        table.SetStyle(rowIndex, columnIndex, new TableCellStyle(CellType.Bold));
                    }

                    table.SetText(rowIndex, columnIndex, new TableCellText(dataComponents[rowIndex][columnIndex]));
                }
            }

            return table;
        }
    }
}
