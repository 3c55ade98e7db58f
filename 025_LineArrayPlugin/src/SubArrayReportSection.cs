/*
 * Produces the report section for a single sub-array. The content is a report header followed by
 * one titled block holding a summary table and a positions table. An equalization table is added
 * only when the connection checker reports multiple connections for the sub-array's owner. Each
 * table is first assembled as rows of strings and then copied cell by cell into a ReportTable,
 * with the first column, and the first row in the positions and equalization tables, styled as
 * outer headers. The section is tagged "Subarray".
 */
using System.Linq;

namespace LineArrayPlugin
{
    internal class SubArrayReportSection : ReportSection
    {
        private readonly IAudioClip subArray;
        private readonly IConnectionChecker configurations;
        private readonly IEntryInfo subArrayInfo;
        /// <summary>
        /// All three arguments are checked by Guard before any field is set.
        /// </summary>
        public SubArrayReportSection(IEntryInfo subArrayInfo, IAudioClip linearSubArray, IConnectionChecker inputConfigurationsHasAnyChoices)
        {
            Guard.NotNull(subArrayInfo, nameof(subArrayInfo));
            Guard.NotNull(linearSubArray, nameof(linearSubArray));
            Guard.NotNull(inputConfigurationsHasAnyChoices, nameof(inputConfigurationsHasAnyChoices));
            this.subArrayInfo = subArrayInfo;
            subArray = linearSubArray;
            configurations = inputConfigurationsHasAnyChoices;
        }

        protected override System.Collections.Generic.ICollection<IReportElement> ReportContent()
        {
            ReportBlock block = new ReportBlock();
            block.berr = $"{BRASATRA.Focus.Strings.selx} - {subArrayInfo.Unit}";
            // The order of the ocfh calls sets the order of the tables in the block.
            block.ocfh(BuildSummaryTable()); // add table
            block.ocfh(BuildPositionsTable()); // add table
            // The equalization table is optional and appears only when the owner has multiple
            // connections.
            if (configurations.HasMultipleConnections(subArrayInfo.Owner)) block.ocfh(BuildEqualizationTable()); // add table
            return new System.Collections.Generic.List<IReportElement>
            {
                new ReportHeader2(),
                block,
            };
        }

        protected override System.Collections.Generic.IEnumerable<string> Tags() => new System.Collections.Generic.List<string> { "Subarray" };

        // formats the table that summarizes the selected sub array
        private ReportTable BuildSummaryTable()
        {
            // Define the data for the table
            var rows = new System.Collections.Generic.List<string[]>();
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.semf}:";
                row[1] = subArray.Text;
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.sejg}:";
                row[1] = subArray.Name;
                rows.Add(row);
            }

            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.sekg}:";
                row[1] = subArrayInfo.Unit;
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.selr}:";
                row[1] = subArray.IsMuted ? BRASATRA.Focus.Strings.seme : BRASATRA.Focus.Strings.seiq;
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.selb}:";
                // X and Y pass through CoordinateConverter before ConvertDistanceToDisplay, but Z does not, so the
                // three axes are converted differently.
                row[1] = $"X={DisplayUnits.ConvertDistanceToDisplay(CoordinateConverter.ToDisplayX(subArrayInfo.Point.X)).ToString("0.00")} {DisplayUnits.DistanceUnitLabel}";
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $""; // leave this entry blank
                row[1] = $"Y={DisplayUnits.ConvertDistanceToDisplay(CoordinateConverter.ToDisplayY(subArrayInfo.Point.Y)).ToString("0.00")} {DisplayUnits.DistanceUnitLabel}";
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $""; // leave this entry blank
                row[1] = $"Z={DisplayUnits.ConvertDistanceToDisplay(subArrayInfo.Point.Z).ToString("0.00")} {DisplayUnits.DistanceUnitLabel}";
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.sekv}:";
                // Value is converted from radians to degrees. For example, PI/2 gives "90.00",
                // which is inserted into the selz format string.
                row[1] = string.Format(BRASATRA.Focus.Strings.selz, (subArrayInfo.Value / System.Math.PI * 180).ToString("0.00"));
                rows.Add(row);
            }
            // The label for the Index row depends on whether Stack exceeds 1.
            if (subArray.Stack <= 1)
            {
                string[] row = new string[2];
                // With a Stack of 1 or less the sefj label is used, otherwise sefk. The value is
                // the same Index in both cases.
                row[0] = $"{BRASATRA.Focus.Strings.sefj}:";
                row[1] = $"{subArray.Index}";
                rows.Add(row);
            }
            else
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.sefk}:";
                row[1] = $"{subArray.Index}";
                rows.Add(row);
            }
            // The Stack row only appears when Stack is greater than 1.
            if (subArray.Stack > 1)
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.setq}:";
                row[1] = $"{subArray.Stack}";
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.sefi}:";
                // Pitch times (Index - 1). For example, a pitch of 0.5 and an Index of 5 give 2.0
                // before display conversion, and an Index of 1 gives 0.
                row[1] = $"{DisplayUnits.ConvertDistanceToDisplay(subArray.Pitch * (subArray.Index - 1)).ToString("0.00")} {DisplayUnits.DistanceUnitLabel}";
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.segm}:";
                // Gain is converted from radians to whole degrees. For example, 0.1745 shows as
                // 10°.
                row[1] = $"{subArray.Gain / System.Math.PI * 180:0}\u00b0";
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.setp}:";
                row[1] = $"{DisplayUnits.ConvertDistanceToDisplay(subArray.Pitch).ToString("0.00")} {DisplayUnits.DistanceUnitLabel}";
                rows.Add(row);
            }
            {
                string[] row = new string[2];
                row[0] = $"{BRASATRA.Focus.Strings.sefh}:";
                // The result of GetHalfDistance is shown with no decimals and labelled Hz.
                row[1] = $"{new DistanceCalculator().GetHalfDistance(subArray):0} Hz";
                rows.Add(row);
            }


            // Create and fill the TableReportSectionContent with the data
            var content = new ReportTable(rows.Count, rows[0].Length);

            // Set cell properties
            for (int i = 0; i < rows.Count; i++)
            {
                // Every row has two entries, so rows[0].Length fixes the column count at 2.
                for (int j = 0; j < rows[0].Length; j++)
                {
                    // Only the label column is styled as a header; this table has no header row.
                    if (j == 0)
                        content.oahe(i, j, new TableCellStyle(S4.Report.ReportModel.CellType.OuterRowHeader));
                    var cell = new TableCellText(rows[i][j]);
                    content.oahf(i, j, cell);
                }
            }

            return content;
        }
        /// <summary>
        /// Builds a header row followed by one row per point, giving the position and the delay in
        /// ms. In expert mode each row also gets a total-delay column.
        /// </summary>
        private ReportTable BuildPositionsTable()
        {
            var rows = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
            {
                var header = new System.Collections.Generic.List<string>();
                {
                    header.Add("");
                    header.Add("X [" + DisplayUnits.DistanceUnitLabel + "]");
                    header.Add("Y [" + DisplayUnits.DistanceUnitLabel + "]");
                    header.Add("Z [" + DisplayUnits.DistanceUnitLabel + "]");
                    header.Add($"{BRASATRA.Focus.Strings.sejk} [ms]");
                    if (MainWindow.AppSettings.ExpertMode)
                        header.Add(BRASATRA.Focus.Strings.seml);
                }
                rows.Add(header);
            }
            // Data:
            System.Collections.Generic.List<Point3D> points = subArrayInfo.Points;
            System.Collections.Generic.List<double> delays = subArray.Values;
            System.Collections.Generic.List<double> totalDelays = subArray.Values;
            for (int i = 0; i < totalDelays.Count; i++)
            {
                // Weight is added to each entry of the total-delay list.
                totalDelays[i] += subArrayInfo.Weight;
            }
            // Rows follow the point count, and delays[i] is read for each point, so Values needs
            // at least as many entries as there are points.
            for (int i = 0; i < points.Count; i++)
            {
                var row = new System.Collections.Generic.List<string>();
                // The format receives the one-based point number, and 1.
                row.Add(string.Format(BRASATRA.Focus.Strings.sejb, i + 1, 1));
                row.Add(DisplayUnits.ConvertDistanceToDisplay(points[i].get_quhw(0)).ToString("0.00"));
                row.Add(DisplayUnits.ConvertDistanceToDisplay(points[i].get_quhw(1)).ToString("0.00"));
                row.Add(DisplayUnits.ConvertDistanceToDisplay(points[i].get_quhw(2)).ToString("0.00"));
                // The header says ms, so the value is scaled by 1000. For example, 0.0125 shows as
                // "12.5".
                row.Add((1000 * delays[i]).ToString("0.0"));
                if (MainWindow.AppSettings.ExpertMode)
                    row.Add((1000 * totalDelays[i]).ToString("0.0"));
                rows.Add(row);
            }

            // The column count comes from the header row, which already includes the expert column
            // when it is enabled.
            var content = new ReportTable(rows.Count, rows[0].Count);
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < rows[0].Count; j++)
                {
                    // Set cell properties
                    if (i == 0 || j == 0)
                        content.oahe(i, j, new TableCellStyle(S4.Report.ReportModel.CellType.OuterRowHeader));
                    var cell = new TableCellText(rows[i][j]);
                    content.oahf(i, j, cell);
                }
            }
            content.oumk = 1; // fit to page body/containers
            content.oumj = true; // display inner row/column spacing
            return content;
        }
        /// <summary>
        /// Builds a two-row table: a header and a single data row holding the group, the tag and,
        /// when the owner has a connection target, all equalization entries in one cell.
        /// </summary>
        private ReportTable BuildEqualizationTable()
        {
            // Define the data for the table
            var cellTexts = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
            bool hasConnectionTarget = configurations.HasAnyConnectionTarget(subArrayInfo.Owner);
            {
                var header = new System.Collections.Generic.List<string>
                {
                    BRASATRA.Focus.Strings.sejc,
                    BRASATRA.Focus.Strings.seke,
                };
                if (hasConnectionTarget)
                    header.Add(BRASATRA.Focus.Strings.sekf);
                cellTexts.Add(header);
            }
            {
                System.Collections.Generic.List<string> cells = new System.Collections.Generic.List<string>()
                {
                    subArrayInfo.Group, subArrayInfo.Tag
                };
                if (hasConnectionTarget)
                {
                    // Joins the entries as name, then ": " only when the name is non-empty, then
                    // the label, with a line feed between entries. For example, the names "A" and
                    // "" give "A: " plus the first label, a line feed, and then the second label.
                    string allEqualizationIds = "";
                    for (int i = 0; i < subArrayInfo.Names.Count(); i++)
                    {
                        string equalizationName = subArrayInfo.Names.ElementAt(i);
                        allEqualizationIds += equalizationName;
                        if (equalizationName != "")
                            allEqualizationIds += ": ";
                        allEqualizationIds += GetEqualizationLabel(i);
                        if (i < subArrayInfo.Names.Count() - 1) // don't add linefeed after the last eq
                            allEqualizationIds += "\n";
                    }
                    cells.Add(allEqualizationIds);
                }

                // Keeps the data row at least as wide as the header, so BuildTable has text for
                // every header column.
                while (cells.Count < cellTexts[0].Count)
                { // add empty cell entries until the row is as long as the header line
                    cells.Add("");
                }
                cellTexts.Add(cells);
            }
            return BuildTable(cellTexts);
        }

        /// <summary>
        /// Copies string rows into a report table whose size comes from the row count and the width
        /// of the first row. The top row and the first column are styled as headers.
        /// </summary>
        private static ReportTable BuildTable(System.Collections.Generic.List<System.Collections.Generic.List<string>> cellTexts)
        {
            // Create and fill the TableReportSectionContent with the data
            var content = new ReportTable(cellTexts.Count, cellTexts[0].Count);

            // Set cell properties
            for (int i = 0; i < content.ouml; i++)
            {
                // The inner loop uses each row's own length, so a row shorter than the header
                // leaves its trailing cells unset.
                for (int j = 0; j < cellTexts[i].Count; j++)
                {
                    if (i == 0 || j == 0) content.oahe(i, j, new TableCellStyle(S4.Report.ReportModel.CellType.OuterRowHeader));
                    var cell = new TableCellText(cellTexts[i][j]);
                    content.oahf(i, j, cell);
                }
            }
            content.oumk = 1; // fit to page body/containers
            return content;
        }

        /// <summary>
        /// An Indices entry of 0 or less gives the sepk string; otherwise the Labels entry at the
        /// same position is used. Both sequences need at least as many entries as Names.
        /// </summary>
        private string GetEqualizationLabel(int index)
        {
            if (subArrayInfo.Indices.ElementAt(index) <= 0)
                return BRASATRA.Focus.Strings.sepk;
            else
                return subArrayInfo.Labels.ElementAt(index);
        }
    }
}
