namespace S4.Plugin.UndoHistory
{
    /// <summary>
    /// Lets a plugin mark a point the user can undo back to.
    /// </summary>
    public interface IUndoHistory
    {
        void CreateRestorePoint(string name, string description);
    }
}
