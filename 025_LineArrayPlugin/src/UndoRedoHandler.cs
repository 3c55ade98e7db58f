using System;
using System.Collections.Generic;
using EASE.SB.Base;

namespace LineArrayPlugin
{
    /// <summary>
    /// Returns the whole project as one snapshot.
    /// </summary>
    internal delegate CompressedBytes ProjectRecord();

    /// <summary>
    /// Loads the project from a snapshot.
    /// </summary>
    internal delegate void ProjectDataLoader(CompressedBytes data);

    /// <summary>
    /// Undo and redo over whole-project snapshots (MainWindow's "calculation", CalculationControl).
    /// Each checkpoint (nlly) stores the project as it is now; undo and redo load the neighbouring
    /// snapshot through RestoreStateCallback. Checkpoints are ignored while vype is set, and held
    /// back to the end of a compound operation (nlma ... nlmb).
    /// </summary>
    internal class UndoRedoHandler
    {
        private readonly Stack<CompressedBytes> undoStates = new Stack<CompressedBytes>();
        private readonly Stack<CompressedBytes> redoStates = new Stack<CompressedBytes>();
        private CompressedBytes current;
        private int compoundDepth;
        private bool checkpointPending;

        public ProjectRecord SaveStateCallback { get; set; }

        public ProjectDataLoader RestoreStateCallback { get; set; }

        /// <summary>
        /// While true, checkpoints record nothing (during start-up, loading and dialogs).
        /// </summary>
        public bool vype { get; set; }

        /// <summary>
        /// True when there is a state to undo to.
        /// </summary>
        public bool vypd
        {
            get { return undoStates.Count > 0; }
        }

        /// <summary>
        /// True when there is a state to redo to.
        /// </summary>
        public bool vypc
        {
            get { return redoStates.Count > 0; }
        }

        /// <summary>
        /// Raised when the history changes.
        /// </summary>
        public event EventHandler kvhy;

        /// <summary>
        /// Records the project as it is now. A state equal to the last one adds no step.
        /// </summary>
        public void nlly()
        {
            if (vype || SaveStateCallback == null)
            {
                return;
            }
            if (compoundDepth > 0)
            {
                checkpointPending = true;
                return;
            }
            CompressedBytes state = SaveStateCallback();
            if (current != null && current.i(state))
            {
                return;
            }
            if (current != null)
            {
                undoStates.Push(current);
            }
            current = state;
            redoStates.Clear();
            OnChanged();
        }

        /// <summary>
        /// Starts a compound operation: checkpoints wait until the matching nlmb.
        /// </summary>
        public void nlma()
        {
            compoundDepth++;
        }

        /// <summary>
        /// Ends a compound operation; the outermost one records a held-back checkpoint.
        /// </summary>
        public void nlmb()
        {
            if (compoundDepth == 0)
            {
                return;
            }
            compoundDepth--;
            if (compoundDepth == 0 && checkpointPending)
            {
                checkpointPending = false;
                nlly();
            }
        }

        /// <summary>
        /// Forgets the history: the project as it is now becomes the only state (a project was
        /// loaded or created).
        /// </summary>
        public void nllu()
        {
            undoStates.Clear();
            redoStates.Clear();
            checkpointPending = false;
            current = SaveStateCallback == null ? null : SaveStateCallback();
            OnChanged();
        }

        /// <summary>
        /// Undo: loads the state before the current one.
        /// </summary>
        public void nllw()
        {
            if (undoStates.Count == 0)
            {
                return;
            }
            if (current != null)
            {
                redoStates.Push(current);
            }
            Restore(undoStates.Pop());
        }

        /// <summary>
        /// Redo: loads the state undone last.
        /// </summary>
        public void nllv()
        {
            if (redoStates.Count == 0)
            {
                return;
            }
            if (current != null)
            {
                undoStates.Push(current);
            }
            Restore(redoStates.Pop());
        }

        public void CreateUndoPoint()
        {
            nlly();
        }

        public void Commit()
        {
            nlly();
        }

        public void SaveState()
        {
            nlly();
        }

        public void BeginCompoundOperation()
        {
            nlma();
        }

        public void EndCompoundOperation()
        {
            nlmb();
        }

        public void BeginUpdate()
        {
            nlma();
        }

        public void EndUpdate()
        {
            nlmb();
        }

        private void Restore(CompressedBytes state)
        {
            current = state;
            // Loading the snapshot changes the project; that must not record a new step.
            bool suppressed = vype;
            vype = true;
            try
            {
                if (RestoreStateCallback != null)
                {
                    RestoreStateCallback(state);
                }
            }
            finally
            {
                vype = suppressed;
            }
            OnChanged();
        }

        private void OnChanged()
        {
            kvhy?.Invoke(this, EventArgs.Empty);
        }
    }
}
