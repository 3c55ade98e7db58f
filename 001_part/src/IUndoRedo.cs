// ReSharper disable SuggestBaseTypeForParameter

public interface IUndoRedo
{
  /// <summary>
  /// Gets or sets whether changes to the 'current state' should be consolidated
  /// into a single entry. For example, if set true, consecutive changes to the current
  /// state will not result in a backup unless Undo or Redo are called between those changes.
  /// </summary>
  bool CoalescingEnabled
  {
    get;
    // In UndoHistory, changing this value resets any pending merge, so the next record starts a
    // new entry.
    set;
  }

  /// <summary>
  /// Captures the current state unless a state is being restored or tracking is suspended
  /// </summary>
  void TryRecord();

  /// <summary>
  /// This function will capture the current state and mark it as Undoable
  /// </summary>
  void Record();

  /// <summary>
  /// Prevent undo history from being saved until ResumeTracking is called.
  /// </summary>
  void SuspendTracking();

  /// <summary>
  /// Resume saving undo history.
  /// </summary>
  void ResumeTracking();
}
