namespace LineArrayPlugin
{
    using S4.ObjectModel.Interfaces;

    /// <summary>
    /// The air of the project as a data object of the calculation (Bounds: the temperature,
    /// humidity and pressure of the project's render context), updated when the project changes,
    /// another one is opened or its calculation settings are applied (Apply with Modified).
    /// </summary>
    internal class ProjectStateObserver : DataObject2, IBoundsSource
    {
        private readonly IDocumentContext project;

        public ProjectStateObserver(IDocumentContext project)
            : base(DataObjectType.ToolTrace)
        {
            Guard.NotNull(project, nameof(project));
            this.project = project;
            project.Changed += (sender, args) => NotifyUpdated();
            project.Opened += NotifyUpdated;
            project.Saving += (sender, args) => { if ((args.Flags & EdgeFlags.Modified) == EdgeFlags.Modified) NotifyUpdated(); };
        }

        public IPathRef Bounds => project.Canvas.Settings.Frame;
    }
}
