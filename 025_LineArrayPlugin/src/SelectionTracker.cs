/*
 * Runs a beam view that edits a parameter set's Unit and Index while also hosting a value editor
 * and an optional check option. The constructor places the binders' controls, copies Unit and
 * Index into the view, then subscribes to view edits and to the model's Started and Stopped
 * events; Finish shows the view. Edits flow both ways until Accepted or Cancelled sets State and
 * Close removes the view handlers, the model handlers and both binders before closing the view.
 */
namespace LineArrayPlugin
{
    // The edited unit is a sample rate (017's nssz).
    using Bounds = BRASATRA.VirtualDSP.Schema.nssz;

    internal class SelectionTracker
    {
        private readonly Geometry.IBeamView view;
        private readonly IParameterSet2 parameters;
        private readonly IStateHandler valueBinder;
        private readonly IRevertible checkBinder;
        private SelectionTracker.SelectionState state;

        public SelectionTracker(Geometry.IBeamView view, IStateHandler valueBinder, IRevertible checkBinder, IParameterSet2 parameters, bool showOption)
        {
            // State starts as Idle and changes only on Accepted or Cancelled.
            State = SelectionTracker.SelectionState.Idle;
            this.view = view;
            this.parameters = parameters;
            this.valueBinder = valueBinder;
            this.checkBinder = checkBinder;
            this.view.SetMainControl(this.valueBinder.Capture());
            if (showOption)
            {
                this.view.SetOptionControl(this.checkBinder.Snapshot());
            }

            // The view is filled before any handler is attached, so this first copy is not sent
            // back into the parameters.
            UpdateView();
            AttachViewEvents();
            AttachModelEvents();
        }

        public SelectionTracker.SelectionState State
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
            view.Show();
        }

        private void UpdateView()
        {
            UpdateUnit();
            UpdateIndex();
        }

        private void UpdateUnit()
        {
            // The view holds the plain Value of Unit; OnUnitEdited wraps the edited number in a
            // new Bounds on the way back.
            view.UnitValue = parameters.Unit.Value;
        }

        private void UpdateIndex()
        {
            view.Index = parameters.Index;
        }

        private void AttachViewEvents()
        {
            view.Accepted += new System.Action(OnAccepted);
            view.Cancelled += new System.Action(OnCancelled);
            view.UnitChanged += new System.Action(OnUnitEdited);
            view.IndexChanged += new System.Action(OnIndexEdited);
        }

        private void DetachViewEvents()
        {
            view.Accepted -= new System.Action(OnAccepted);
            view.Cancelled -= new System.Action(OnCancelled);
            view.UnitChanged -= new System.Action(OnUnitEdited);
            view.IndexChanged -= new System.Action(OnIndexEdited);
        }

        private void AttachModelEvents()
        {
            parameters.Started += new System.Action(OnModelStarted);
            parameters.Stopped += new System.Action(OnModelStopped);
        }

        private void DetachModelEvents()
        {
            parameters.Started -= new System.Action(OnModelStarted);
            parameters.Stopped -= new System.Action(OnModelStopped);
        }

        private void OnAccepted()
        {
            State = SelectionTracker.SelectionState.Selected;
            Close();
        }

        private void OnCancelled()
        {
            State = SelectionTracker.SelectionState.Cancelled;
            Close();
        }

        private void OnUnitEdited()
        {
            // Each edit replaces Unit with a new Bounds built from the view's number.
            parameters.Unit = new Bounds(view.UnitValue);
        }

        private void OnIndexEdited()
        {
            parameters.Index = view.Index;
        }

        /// <summary>
        /// Started refreshes only the unit and Stopped only the index, so each model event updates
        /// one field of the view.
        /// </summary>
        private void OnModelStarted()
        {
            UpdateUnit();
        }

        private void OnModelStopped()
        {
            UpdateIndex();
        }

        private void Close()
        {
            // Detaching first means later view or model events no longer reach this tracker once
            // it has an outcome.
            DetachViewEvents();
            DetachModelEvents();
            valueBinder.Restore();
            checkBinder.Revert();
            view.Close();
        }

        public enum SelectionState
        {
            Idle,
            Selected,
            Cancelled
        }
    }
}
