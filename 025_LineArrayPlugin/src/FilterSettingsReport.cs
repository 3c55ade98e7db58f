/*
 * Builds the filter table for a source level's report. A bypassed level yields an empty list;
 * otherwise the result is one table with a row per active filter, showing its number, type name,
 * frequency, level and stretch. Each filter's activity is decided by a disposable
 * ActiveFilterMonitor. Rows are collected as string lists under a fixed five-column header row.
 * FillTable then copies them into a table sized to the data, or FillEmptyTable builds the header
 * plus a single "no active filters" row when no filter is active.
 */
namespace LineArrayPlugin
{
    using System.Collections.Generic;
    using System.Linq;
    using BRASATRA.Focus;
    using S4.Report.ReportModel;

    internal class FilterSettingsReport
    {
        private readonly SourceLevel sourceLevel;

        /// <summary>
        /// Display names per filter type; a type missing from this map makes the lookup in
        /// BuildTable throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<FilterType, string> filterTypeNames = new Dictionary<FilterType, string>
                {
                    { FilterType.Threshold,         Strings.FilterTypeThreshold },
                    { FilterType.DoubleThreshold,   Strings.FilterTypeDoubleThreshold },
                    { FilterType.Shelf,             Strings.FilterTypeShelf },
                    { FilterType.Optimized,         Strings.FilterTypeOptimized },
                    { FilterType.OptimizedBandPass, Strings.FilterTypeOptimizedBandPass },
                };

        public FilterSettingsReport(SourceLevel sourceLevel)
        {
            this.sourceLevel = sourceLevel;
        }

        public IEnumerable<IReportElement> BuildSections()
        {
            var listFormattable = new List<IReportElement>();

            // A bypassed level contributes no table at all, not even an empty one.
            if (this.sourceLevel.IsBypassed)
            {
                return listFormattable;
            }

            var table = this.BuildTable();
            listFormattable.Add(table);
            return listFormattable;
        }

        private global::ReportTable BuildTable()
        {
            // A placeholder only; both fill methods replace it with a freshly sized table.
            var table = new global::ReportTable(1, 1);

            var tableData = new List<List<string>>
            {
                new List<string> { "", Strings.FilterTypeHeader, Strings.FrequencyHeader, Strings.LevelHeader, Strings.StretchHeader },
            };

            // IsActive creates one monitor per filter. ToList evaluates the filter once and fixes
            // the count used for the loop and for Any below.
            var targetZones = this.sourceLevel.Filters.Where(this.IsActive).ToList();

            for (var i = 0; i < targetZones.Count; i++)
            {
                // Each active item is cast to FilterParameters; an item of any other type throws
                // InvalidCastException.
                var targetZone = (FilterParameters)targetZones[i];

                var item = new List<string>();
                // Numbers are 1-based and count only active filters, so an inactive filter leaves
                // no gap.
                item.Add(string.Format(Strings.FilterNumberFormat, i + 1));
                var rate = this.filterTypeNames[targetZone.Type];
                item.Add(rate);
                item.Add(targetZone.Frequency.ToString("0") + " Hz");

                // Threshold and Shelf filters show the negated entry of Thresholds at
                // ThresholdIndex with the threshold unit (an entry of 6 gives "-6.0"). Every other
                // type shows Gain in dB.
                var level = targetZone.Type == FilterType.Threshold || targetZone.Type == FilterType.Shelf
                    ? string.Format("{0} {1}", (-targetZone.Thresholds.ToArray()[targetZone.ThresholdIndex]).ToString("0.0"), Strings.ThresholdUnit)
                    : string.Format("{0} dB", targetZone.Gain.ToString("0.0"));

                item.Add(level);
                var stretchParamerer = targetZone.Stretch.ToString("0.00");
                item.Add(stretchParamerer);

                tableData.Add(item);
            }

            // The row list always holds the header, so the choice rests on whether any filter was
            // active.
            table = targetZones.Any() ? FillTable(table, tableData) : FillEmptyTable(table, tableData);

            // The width is set on whichever table the fill method returned.
            table.Width = 1;
            return table;
        }

        private bool IsFilterActive(FilterItem filter)
        {
            // The monitor is disposed as soon as its IsActive value has been read.
            using (var monitor = new ActiveFilterMonitor(filter))
            {
                return monitor.IsActive;
            }
        }

        private static global::ReportTable FillTable(global::ReportTable table, List<List<string>> tableData)
        {
            // The incoming table is ignored. The size comes from the data: one header row plus one
            // row per filter, with five columns.
            table = new global::ReportTable(tableData.Count, tableData[0].Count);
            for (var rowIndex = 0; rowIndex < table.RowCount; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < table.ColumnCount; columnIndex++)
                {
                    // Bolds the header row and the filter-number column.
                    if (columnIndex == 0 || rowIndex == 0)
                    {
                        table.SetStyle(rowIndex, columnIndex, new TableCellStyle(CellType.Bold));
                    }

                    table.SetText(rowIndex, columnIndex, new TableCellText(tableData[rowIndex][columnIndex]));
                }
            }

            return table;
        }

        private static global::ReportTable FillEmptyTable(global::ReportTable table, List<List<string>> tableData)
        {
            // The fixed 2 by 5 size matches the five header columns plus one message row.
            table = new global::ReportTable(2, 5);
            for (var rowIndex = 0; rowIndex < table.RowCount; rowIndex++)
            {
                for (var columnIndex = 0; columnIndex < table.ColumnCount; columnIndex++)
                {
                    // Only the header row gets text and bold style; row 1 stays empty apart from
                    // the message written below.
                    if (rowIndex == 0)
                    {
                        table.SetStyle(rowIndex, columnIndex, new TableCellStyle(CellType.Bold));
                        table.SetText(rowIndex, columnIndex, new TableCellText(tableData[rowIndex][columnIndex]));
                    }
                }
            }

            // The no-filters message sits alone in the first cell of the second row.
            table.SetText(1, 0, new TableCellText(Strings.NoActiveFilters));
            return table;
        }

        /// <summary>
        /// Serves as the Where predicate in BuildTable.
        /// </summary>
        private bool IsActive(FilterItem filter)
        {
            return this.IsFilterActive(filter);
        }
    }
}
