namespace S4.SoundSources
{
    /// <summary>
    /// A sound-source plugin library (the DLL a system definition ships), found by
    /// SystemFileLoader.
    /// </summary>
    internal interface ILibrary
    {
    }

    /// <summary>Lets a plugin mark an undo checkpoint in the host.</summary>
    internal interface IUndoStack
    {
        void CreateCheckpoint();
    }
}
