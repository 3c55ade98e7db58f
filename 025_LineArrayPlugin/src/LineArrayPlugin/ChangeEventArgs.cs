namespace LineArrayPlugin
{
    /// <summary>
    /// What changed on a project item: the cause, the kinds of change (Flags, also read as
    /// Kind) and the stage of the edit.
    /// </summary>
    internal class ChangeEventArgs : System.EventArgs
    {
        public ChangeEventArgs(object source, ChangeFlags flags, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            Source = source;
            Flags = flags;
            Stage = stage;
        }

        public object Source { get; }

        public ChangeFlags Flags { get; }

        public ChangeFlags Kind => Flags;

        public BRASATRA.Focus.Model.ProjectChangedStage Stage { get; }
    }
}
