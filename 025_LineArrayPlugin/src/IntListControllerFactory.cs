/*
 * Exported binder that, for each int value channel, creates a new progress view and pairs it with
 * the channel in a ProgressDialogPresenter.
 */
namespace LineArrayPlugin
{
    using Geometry;

    using System.ComponentModel.Composition;

    [Export]
    internal class IntListControllerFactory : IBinder<int>
    {
        private readonly IProgressViewFactory guiFactory;

        public IntListControllerFactory(IProgressViewFactory guiFactory)
        {
            this.guiFactory = guiFactory;
        }

        public IStepper<int> Bind(IValueChannel<int> identifier)
        {
            return new ProgressDialogPresenter(this.guiFactory.CreateView(), identifier);
        }
    }
}
