/*
 * Hosts a value editor and, optionally, a check option inside an action control, and records
 * whether the user confirmed or aborted. The constructor places the value binder's captured
 * control as the main control, adds the check binder's snapshot as the option control when
 * showOption is true, then listens for Confirmed and Aborted; Finish shows the control. Either
 * outcome sets State and runs Close, which detaches the tracker's own handlers, releases both
 * binders and closes the control.
 */
namespace LineArrayPlugin
{
    internal class CommitTracker
    {
        private readonly Geometry.ActionControl actionControl;
        private readonly IParameterSet2 parameters;
        private readonly IStateHandler valueBinder;
        private readonly IRevertible checkBinder;
        private CommitTracker.CommitState state;

        public CommitTracker(Geometry.ControlProvider controlProvider, IStateHandler valueBinder, IRevertible checkBinder, IParameterSet2 parameters, bool showOption)
        {
            // State stays Pending until the control raises Confirmed or Aborted.
            State = CommitTracker.CommitState.Pending;
            actionControl = controlProvider.CreateActionControl();
            this.parameters = parameters;
            this.valueBinder = valueBinder;
            this.checkBinder = checkBinder;
            actionControl.SetMainControl(this.valueBinder.Capture());
            if (showOption)
            {
                actionControl.SetOptionControl(this.checkBinder.Snapshot());
            }
            
            AttachEvents();
        }

        public CommitTracker.CommitState State
        {
            get
            {
                return state;
            }
            private set
            {
                state = value;
            }
        }

        public void Finish()
        {
            actionControl.Show();
        }
        
        private void AttachEvents()
        {
            actionControl.Confirmed += new System.Action(OnConfirmed);
            actionControl.Aborted += new System.Action(OnAborted);
        }

        private void DetachEvents()
        {
            actionControl.Confirmed -= new System.Action(OnConfirmed);
            actionControl.Aborted -= new System.Action(OnAborted);
        }

        private void OnConfirmed()
        {
            State = CommitTracker.CommitState.Committed;
            Close();
        }

        private void OnAborted()
        {
            State = CommitTracker.CommitState.Aborted;
            Close();
        }

        private void Close()
        {
            // Handlers are detached first, so a later Confirmed or Aborted from the same control
            // no longer reaches this tracker and State keeps its outcome.
            DetachEvents();
            valueBinder.Restore();
            checkBinder.Revert();
            actionControl.Close();
        }

        public enum CommitState
        {
            Pending,
            Committed,
            Aborted
        }
    }
}
