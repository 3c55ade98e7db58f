/*
 * Each Fetch builds a new ArrayViewController for the given session. The injected chart view
 * source and theme resources are shared by all controllers.
 */
using System.ComponentModel.Composition;
using Geometry;

namespace LineArrayPlugin
{
    [Export]
    internal class ProjectMessageViewFactory : IContentProvider
    {
        private readonly ChartViewSource chartViewSource;
        private readonly ThemeResources themeResources;

        public ProjectMessageViewFactory(ChartViewSource chartViewSource, ThemeResources themeResources)
        {
            this.chartViewSource = chartViewSource;
            this.themeResources = themeResources;
        }

        public IContent Fetch(IDocumentSession session)
        {
            return new ArrayViewController(session, chartViewSource, themeResources);
        }
    }
}
