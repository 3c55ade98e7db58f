namespace LineArrayPlugin
{
	#region Namespaces

	using System.Collections.Generic;

	#endregion

	/// <summary>Provides report information for the filter info.</summary>
	internal class FilterInfoReport : ReportSection
	{
		#region Parameters

		/// <summary>The settings table report.</summary>
		private readonly ChannelSettingsReport settingsReport;

		/// <summary>The filter info image renderer.</summary>
		private readonly PageRenderer pageRenderer;

		/// <summary>The filter settings sections report.</summary>
		private readonly FilterSettingsReport filterSettingsReport;

		/// <summary>Tells whether the filter view is visible.</summary>
		private readonly IVisibilityState visibility;

		#endregion


		/// <summary>Create a new FilterInfoProvider.</summary>
		/// <param name="source">The source whose filter info is reported.</param>
		/// <param name="visibility">Tells whether the filter view is visible.</param>
		public FilterInfoReport(SourceLevel source, IVisibilityState visibility)
		{
			// The filter settings table, the image renderer and the filter sections all read this
			// same source.
			this.visibility = visibility;
			settingsReport = new ChannelSettingsReport(source);
			pageRenderer = new PageRenderer(source);
			filterSettingsReport = new FilterSettingsReport(source);
		}

		/// <summary>Fill and return the contents of the report.</summary>
		/// <returns>The completed report content.</returns>
		protected override ICollection<IReportElement> ReportContent()
		{
			List<IReportElement> list = new List<IReportElement>();

			// The table is built in both branches. When the filter view is visible it sits in the
			// left column beside the rendered image; otherwise it stands alone and no filter
			// sections follow.
			ReportTable table = settingsReport.BuildSettingsTable();
			if (visibility.IsVisible) {
				ReportPanel section = new ReportPanel(0.65);
				section.LeftColumn.Append(table);
				var image = new ImageElement(pageRenderer.RenderBitmap(1000, 400), "");
				section.RightColumn.Append(image);
				list.Add(section);
				// Filter setting sections come after the panel and only when the view is visible.
				list.AddRange(filterSettingsReport.BuildSections());
			} else {
				list.Add(table);
			}

			return list;
		}

		/// <summary>Return the tags for this provider.</summary>
		/// <returns>The tags.</returns>
		protected override IEnumerable<string> Tags()
		{
			return new[] { "FilterInfo" };
		}
	}
}
