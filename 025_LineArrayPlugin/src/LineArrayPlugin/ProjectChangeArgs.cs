namespace LineArrayPlugin
{
    /// <summary>
    /// An update of a project item (a sound source's Updated2): who caused it, what changed and at
    /// which stage of the edit. Handlers that take a ChangeEventArgs receive it too.
    /// </summary>
    internal class ProjectChangeArgs : ChangeEventArgs
    {
        public ProjectChangeArgs(object source, ChangeFlags flags, BRASATRA.Focus.Model.ProjectChangedStage stage)
            : base(source, flags, stage)
        {
        }
    }
}
