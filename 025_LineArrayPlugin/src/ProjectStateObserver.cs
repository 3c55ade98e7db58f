using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The project's air as the mapping calculation depends on it (Bounds: temperature, humidity
    /// and pressure of the project's current render context). It tells its dependents when a
    /// project is opened or reloaded, as the air then changes.
    /// </summary>
    internal class ProjectStateObserver : DataObjectBase, IBoundsSource, IChangeNotifier
    {
        private readonly IDocumentContext project;

        public ProjectStateObserver(IDocumentContext project) : base(S4.ObjectModel.Interfaces.DataObjectType.ToolTrace)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }
            this.project = project;
            project.Opened += NotifyChanged;
            project.Reloaded += (sender, e) => NotifyChanged();
        }

        public IPathRef Bounds
        {
            get { return project.Canvas.pwvy.Frame; }
        }
    }
}
