using System;
using System.Collections.Generic;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// The open project as views, tools and reports see it (ProjectModel implements it): its
    /// parts (sources, zones, receivers, section planes, the virtual DSP), the selected object,
    /// its settings, and the events of opening, reloading, saving and changing.
    /// </summary>
    internal interface IDocumentContext
    {
        /// <summary>The project's name and file path.</summary>
        string Name { get; }

        string Path { get; }

        string Author { get; }

        string Version { get; }

        DocumentSettings Settings { get; }

        double Width { get; }

        double Height { get; }

        double Scale { get; }

        /// <summary>The top view's zoom and offset, as saved with the project.</summary>
        double Zoom { get; }

        double OffsetX { get; }

        double OffsetY { get; }

        /// <summary>The frequency band the mapping starts at.</summary>
        BandSet StartMarker { get; }

        /// <summary>The sound sources, audience zones and receivers as lists.</summary>
        List<IWorkspaceItem> Views { get; }

        List<AudienceZoneBase> Nodes { get; }

        List<ReceiverModel> Strokes { get; }

        /// <summary>The sources and audience areas the mapping covers (ydqy, ydqz).</summary>
        IList<IWorkspaceItem> ydqy { get; set; }

        IList<IElement2> ydqz { get; }

        List<IWorkspaceItem> WorkspaceItems { get; }

        /// <summary>The selected sound source, or null.</summary>
        IWorkspaceItem CurrentView { get; }

        /// <summary>The weighting curve the mapping applies.</summary>
        CurveFunction Viewport { get; }

        /// <summary>The project-wide signal chain settings.</summary>
        ChainConfig Options { get; }

        /// <summary>The sound sources, audience zones, receivers, section planes and the DSP.</summary>
        IWorkspace Layout { get; }

        IDiagram Diagram { get; }

        IStrokeSet StrokeSet { get; }

        IItemSet ItemSet { get; }

        IWindowHost2 Canvas { get; }

        /// <summary>The selected object, and the same as a source, a zone or a receiver (else null).</summary>
        IShapeModel Parameters { get; }

        IWorkspaceItem Workspace { get; }

        AudienceZoneBase Root { get; }

        ReceiverModel Stroke { get; }

        event Action Opened;

        event Action Closed;

        event Action Saved;

        /// <summary>Project settings were applied (Apply), after the render context was rebuilt.</summary>
        event Action<object, ProjectStateEventArgs> Saving;

        event EventHandler Reloaded;

        event NodeChangedHandler Changed;

        List<IShapeModel> GetShapes();

        void Attach(object sender, IShapeModel item);

        void SelectItem(object sender);

        void AddStroke(ReceiverModel receiver);

        /// <summary>Tells every listener that project settings changed (see ProjectStateEventArgs.Flags).</summary>
        void Apply(ProjectStateEventArgs args);

        bool Validate();

        /// <summary>The mapping points along a line from (x1, y1) to (x2, y2) at the given height.</summary>
        List<IDeviceInfo> BuildSegments(double x1, double y1, double x2, double y2, Alignment4 alignment, double height);
    }

    /// <summary>What a project change touched.</summary>
    [Flags]
    internal enum EdgeFlags
    {
        None = 0,
        Top = 1,
        Center = 2,

        /// <summary>Calculation settings (temperature, pressure, humidity): the render context is rebuilt.</summary>
        Modified = 4,

        Mask = Top | Center | Modified,
    }

    /// <summary>
    /// A change of project settings: what it touched (Flags) and the stage it came at (efle);
    /// settings applied from the project's panels are finished changes (FromGUI).
    /// </summary>
    internal class ProjectStateEventArgs : EventArgs
    {
        public ProjectStateEventArgs(EdgeFlags flags)
            : this(flags, ProjectChangedStage.FromGUI)
        {
        }

        public ProjectStateEventArgs(EdgeFlags flags, ProjectChangedStage stage)
        {
            Flags = flags;
            efle = stage;
        }

        public EdgeFlags Flags { get; }

        public ProjectChangedStage efle { get; }
    }
}
