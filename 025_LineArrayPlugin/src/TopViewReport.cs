/*
 * Reports the top view as one section holding a single 800 x 400 image rendered from the given
 * dock content, tagged "topview".
 */
namespace LineArrayPlugin
{
	#region Namespaces

	using System.Collections.Generic;

	#endregion

	internal class TopViewReport : ReportSection
	{
		#region Parameters

		private readonly TopViewDockContent topView;

		#endregion

		public TopViewReport(TopViewDockContent topView)
		{
			this.topView = topView;
		}

		protected override ICollection<IReportElement> ReportContent()
		{
			var map = new ImageElement(topView.RenderImage(800, 400), "");
			return new List<IReportElement> { map };
		}

		protected override IEnumerable<string> Tags()
		{
			return new[] { "topview" };
		}
	}
}
