using System;
using System.Collections.Generic;
using EASE.SB.Base;

/// <summary>
/// Keeps at most MaxHistory snapshots. The last undo entry is always the current state, so undoing
/// needs at least two entries.
/// </summary>
public class UndoHistory : IUndoRedo
{
    private const int MaxHistory = 15;
    private readonly List<CompressedBytes> redoStates;
    private readonly List<CompressedBytes> undoStates;
    private bool restoring;
    private bool coalescing;

    private bool coalescePending;
    private bool suspended;
    private StateGetter getState;
    private StateSetter setState;

    public UndoHistory()
    {
        undoStates = new List<CompressedBytes>();
        redoStates = new List<CompressedBytes>();
    }

    public StateGetter GetState
    {
        get { return getState; }

        set { getState = value; }
    }

    public StateSetter SetState
    {
        get { return setState; }

        set { setState = value; }
    }

    /// <summary>
    /// Whether Redo can be performed
    /// </summary>
    public bool CanRedo => redoStates.Count > 0 && !suspended;

    /// <summary>
    /// Whether Undo can be performed
    /// </summary>
    public bool CanUndo
    {
        get { return undoStates.Count > 1 && !suspended; }
    }

    /// <summary>
    /// Gets the current state of undo tracked buffers
    /// </summary>
    public CompressedBytes CurrentState => undoStates[undoStates.Count - 1];

    public bool CoalescingEnabled
    {
        get { return coalescing; }

        set
        {
            if (coalescing != value)
            {
                coalescing = value;
                // Toggling coalescing clears the pending flag, so the next record adds a new entry
                // rather than overwriting the top.
                coalescePending = false;
            }
        }
    }

    private void OnStateChanged()
    {
        StateChanged?.Invoke(this, new EventArgs());
    }

    public event EventHandler StateChanged;

    /// <summary>
    /// Clears all undo and redo states.
    /// </summary>
    public void ClearHistory()
    {
        // No StateChanged is raised here. CanUndo stays false until two states have been recorded
        // again.
        undoStates.Clear();
        redoStates.Clear();
    }

    /// <summary>
    /// Perform Redo
    /// </summary>
    public void Redo()
    {
        if (suspended)
        {
            return;
        }

        if (CanRedo && GetState != null && SetState != null)
        {
            CompressedBytes state = redoStates[redoStates.Count - 1];
            redoStates.RemoveAt(redoStates.Count - 1);
            // The redone state becomes the new top of the undo list before it is applied.
            undoStates.Add(state);
            ApplyState(state);
            coalescePending = false;
            OnStateChanged();
        }
    }

    /// <summary>
    /// Captures the current state unless a state is being restored or tracking is suspended
    /// </summary>
    public void TryRecord()
    {
        // This stops SetState callbacks from recording the state that ApplyState is writing back.
        if (restoring || suspended)
        {
            return;
        }

        Record();
    }

    /// <summary>
    /// This function will capture the current state and mark it as Undoable
    /// </summary>
    public void Record()
    {
        if (GetState != null)
        {
            CompressedBytes state = GetState();
            // When the top entry's i check returns true for the new state, nothing changes: redo
            // is kept and no event is raised.
            if (undoStates.Count > 0 && undoStates[undoStates.Count - 1].i(state))
            {
                return;
            }

            if (coalescing && coalescePending && undoStates.Count > 0)
            {
                // While a merge is pending, the new snapshot replaces the top entry instead of
                // adding one.
                undoStates[undoStates.Count - 1] = state;
            }
            else
            {
                undoStates.Add(state);
            }

            coalescePending = true;
            // Trimming after the add keeps the count at 15 or fewer by dropping the oldest
            // snapshot.
            if (undoStates.Count > MaxHistory)
            {
                undoStates.RemoveAt(0);
            }
        }

        // This runs even when GetState is null, so every Record call discards the redo history.
        redoStates.Clear();
        OnStateChanged();
    }

    /// <summary>
    /// Perform Undo
    /// </summary>
    public void Undo()
    {
        if (suspended)
        {
            return;
        }

        if (CanUndo && GetState != null && SetState != null)
        {
            // The entry below the top is restored, and the top moves to redo.
            CompressedBytes previous = undoStates[undoStates.Count - 2];
            CompressedBytes current = undoStates[undoStates.Count - 1];
            redoStates.Add(current);
            undoStates.RemoveAt(undoStates.Count - 1);
            ApplyState(previous);
            coalescePending = false;
            OnStateChanged();
        }
    }

    /// <summary>
    /// Prevent undo history from being saved until ResumeTracking is called.
    /// </summary>
    [Obsolete("This is a hack and should only be used for shutdown and project loading purposes.")]
    public void SuspendTracking()
    {
        suspended = true;
    }

    /// <summary>
    /// Resume saving undo history.
    /// </summary>
    [Obsolete("This is a hack and should only be used for shutdown and project loading purposes.")]
    public void ResumeTracking()
    {
        suspended = false;
    }

    /// <summary>
    /// Applies the given state while flagging that a restore is in progress
    /// </summary>
    /// <param name="state">the state to apply</param>
    private void ApplyState(CompressedBytes state)
    {
        // While restoring is set, TryRecord ignores changes made by SetState.
        restoring = true;
        SetState(state);
        restoring = false;
    }
}
