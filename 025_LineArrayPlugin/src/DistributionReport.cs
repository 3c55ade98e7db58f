namespace LineArrayPlugin
{
	#region Namespaces

	using System.Collections.Generic;
	using BRASATRA.Focus;

	#endregion

	/// <summary>Provides report information for the distribution screen.</summary>
	internal class DistributionReport : ReportSection
	{
		#region Parameters

		private readonly EnergyHistogram histogram;

		private readonly DistributionPanelType panel;

		#endregion

		/// <summary>Create a new distribution report provider.</summary>
		/// <param name="panel">The distribution panel.</param>
		/// <param name="histogram">The selected distribution.</param>
		public DistributionReport(DistributionPanelType panel, EnergyHistogram histogram)
		{
			this.histogram = histogram;
			this.panel = panel;
		}

		/// <summary>Fill and return the contents of the report.</summary>
		/// <returns>The completed report content.</returns>
		protected override ICollection<IReportElement> ReportContent()
		{
			List<IReportElement> list = new List<IReportElement>();

			// Without a histogram the report is empty, with no section heading.
			if (histogram == null) {
				return list;
			}

			// we have a distribution
			var table = CreateSummaryTable();
			list.Add(table);

			// The summary table is always included, and the image only when the top view is
			// visible.
			if (panel.IsTopViewVisible()) {
				ImageElement hist = new ImageElement(panel.RenderImage(600, 250), "");
				list.Add(hist);
			}

			// return a single section
			return new List<IReportElement> { new ReportBlock(Strings.sejm, list) };
		}

		/// <summary>Return the tags for this provider.</summary>
		/// <returns>The tags.</returns>
		protected override IEnumerable<string> Tags()
		{
			return new[] { "distribution" };
		}

		private ReportTable CreateSummaryTable()
		{
			var rows = new List<string[]>();
			// The rows show the centre ± spread, then the lower and upper limits. Example:
			// TimeShift 85.0 and Scale 3.0 give "85.0 dB ±3.0", 82.0 dB and 88.0 dB.
			rows.Add(new[] { Strings.seiu + ":", $"{histogram.TimeShift:0.0} dB ±{histogram.Scale:0.0}" });
			rows.Add(new[] { Strings.seiv + ":", $"{histogram.TimeShift - histogram.Scale:0.0} dB" });
			rows.Add(new[] { Strings.seiw + ":", $"{histogram.TimeShift + histogram.Scale:0.0} dB" });

			var table = new ReportTable(rows.Count, rows[0].Length);
			for (int i = 0; i < rows.Count; i++) {
				for (int j = 0; j < rows[0].Length; j++) {
					// Only the label column is styled as headings.
					if (j == 0) {
						table.SetCellStyle(i, j, new TableCellStyle(S4.Report.ReportModel.CellType.Heading));
					}

					table.SetCellText(i, j, new TableCellText(rows[i][j]));
				}
			}

			return table;
		}
	}
}
