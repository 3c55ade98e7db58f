/*
 * Shows the project's global filter options in a view. The controller is built once in the
 * constructor and rebuilt on each Refreshed event. The old controller is disposed first, and the
 * new one starts with a null state.
 */
using BRASATRA.Drawing.TwoD.GenericGui;
using S4.Plugin.Report;
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Hosts the global filter view of the project.
    /// </summary>
    internal class GlobalFilterHost
    {
        private readonly IFilterView view;

        private readonly ProjectModel model;

        private FilterController controller;

        public GlobalFilterHost(ProjectModel model)
        {
            this.model = model;
            view = ServiceLocator.riwg().pohw(BRASATRA.Focus.Strings.sent, "GlobalFilter");
            controller = new FilterController(model.Options.Filter, ServiceLocator.zu(), ServiceLocator.zv(), ThemeManager.ActiveTheme, new DefaultFilterOptions(), null, false);
            view.pyck(controller.keom());
            model.Refreshed += OnRefreshed;
        }

        public object GetFilterView()
        {
            return view.pycl();
        }

        private void OnRefreshed()
        {
            // Each refresh disposes the old controller before building a new one, so nothing from
            // it carries over to the new one.
            controller.Dispose();
            controller = new FilterController(model.Options.Filter, ServiceLocator.zu(), ServiceLocator.zv(), ThemeManager.ActiveTheme, new DefaultFilterOptions(), null, false);
            view.pyck(controller.keom());
        }
    }
}
