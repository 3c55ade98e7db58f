/*
 * Binds a check control to the Enabled flag of a parameter set: toggling the control writes
 * Enabled, and the model's Resumed event copies Enabled back into the control. Snapshot hands the
 * control to a host, and Revert detaches both handlers, after which neither side updates the
 * other.
 */
namespace LineArrayPlugin
{
    internal class CheckValueBinder : IRevertible
    {
        private IParameterSet2 parameters;
        private Geometry.CheckControl checkControl;

        public CheckValueBinder(Geometry.CheckControl checkControl, IParameterSet2 parameters)
        {
            this.checkControl = checkControl;
            this.parameters = parameters;
            UpdateView();
            this.checkControl.CheckedChanged += new System.Action(OnViewCheckedChanged);
            this.parameters.Resumed += new System.Action(OnModelResumed);
        }

        public object Snapshot()
        {
            return checkControl;
        }

        public void Revert()
        {
            checkControl.CheckedChanged -= new System.Action(OnViewCheckedChanged);
            parameters.Resumed -= new System.Action(OnModelResumed);
        }

        private void OnViewCheckedChanged()
        {
            parameters.Enabled = checkControl.Checked;
        }

        private void OnModelResumed()
        {
            UpdateView();
        }

        private void UpdateView()
        {
            checkControl.Checked = parameters.Enabled;
        }
    }
}
