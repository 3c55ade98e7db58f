/*
 * Binds a channel view's Value to the Offset of a parameter set: a view change writes Offset, and
 * the model's Paused event copies Offset back into the view. Capture hands the view to a host such
 * as CommitTracker or SelectionTracker, and Restore detaches both handlers.
 */
namespace LineArrayPlugin
{
    internal class SharedValueBinder : IStateHandler
    {
        private readonly IParameterSet2 parameters;
        private readonly Geometry.IChannelView view;

        public SharedValueBinder(Geometry.IChannelView view, IParameterSet2 parameters)
        {
            this.view = view;
            this.parameters = parameters;
            UpdateView();
            this.view.ValueChanged += new System.Action(OnViewValueChanged);
            this.parameters.Paused += new System.Action(OnModelPaused);
        }

        public object Capture()
        {
            return view;
        }

        public void Restore()
        {
            view.ValueChanged -= new System.Action(OnViewValueChanged);
            parameters.Paused -= new System.Action(OnModelPaused);
        }

        private void OnViewValueChanged()
        {
            parameters.Offset = view.Value;
        }

        private void OnModelPaused()
        {
            UpdateView();
        }

        private void UpdateView()
        {
            view.Value = parameters.Offset;
        }
    }
}
