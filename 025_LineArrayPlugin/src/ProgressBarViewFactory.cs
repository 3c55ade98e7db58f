/*
 * Builds a ProgressPresenter for a given pointer source. Each presenter gets a newly created
 * progress bar, the shared GUI framework and a SystemClock that reads local time.
 */
using Geometry;

namespace LineArrayPlugin
{
    internal class ProgressBarViewFactory : IRunnerFactory
    {
        private readonly GuiFramework guiFramework;
        private readonly IProgressBarFactory progressBarFactory;

        public ProgressBarViewFactory(IProgressBarFactory progressBarFactory, GuiFramework guiFramework)
        {
            Guard.NotNull((object)progressBarFactory, "progressBarFactory");
            Guard.NotNull((object)guiFramework, "guiFramework");
            this.progressBarFactory = progressBarFactory;
            this.guiFramework = guiFramework;
        }

        public IMarker CreateRunner(IPointerSource pointerSource)
        {
            // A new progress bar and clock are made per call, so presenters share only the
            // framework.
            return new ProgressPresenter(pointerSource, progressBarFactory.CreateProgressBar(), guiFramework, new SystemClock());
        }
    }
}
