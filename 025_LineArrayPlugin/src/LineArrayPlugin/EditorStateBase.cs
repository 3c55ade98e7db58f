using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// A state of an editor's state machine: Enter when it becomes current, Exit when it is left.
    /// A state hands over to the next one with TransitionTo.
    /// </summary>
    internal abstract class EditorStateBase
    {
        private Action<EditorStateBase> transition;

        public abstract void Enter();

        public abstract void Exit();

        internal void Attach(Action<EditorStateBase> machine)
        {
            transition = machine;
        }

        /// <summary>Leaves this state for next (Exit here, then Enter there).</summary>
        protected void TransitionTo(EditorStateBase next)
        {
            if (transition == null)
                throw new InvalidOperationException("The state is not the current state of a machine.");
            transition(next);
        }
    }

    /// <summary>
    /// Runs editor states: starts in the given state (entering it), and moves to the state the
    /// current one names in its TransitionTo.
    /// </summary>
    internal class StateMachine<T> where T : EditorStateBase
    {
        public StateMachine(T initial)
        {
            Current = initial;
            initial.Attach(Change);
            initial.Enter();
        }

        public T Current { get; private set; }

        private void Change(EditorStateBase next)
        {
            T state = (T)next;
            Current.Exit();
            Current.Attach(null);
            Current = state;
            state.Attach(Change);
            state.Enter();
        }
    }
}
