using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace LineArrayPlugin
{
    /// <summary>
    /// A sound source placed in the project (a loudspeaker, a cluster or a line array), as the
    /// project, the views, the calculation and the plugins see it. SourceBase implements it. It is
    /// one of the project's shapes (IShapeModel), as ProjectModel lists and selects it.
    /// </summary>
    internal interface IWorkspaceItem : IDisposable, IShapeModel
    {
        new Guid Id { get; set; }

        string Label { get; set; }

        string Name { get; }

        ISystemInfo Info { get; }

        /// <summary>The position of the source (metres).</summary>
        Vector32 Settings { get; set; }

        /// <summary>The aiming of the source (azimuth, elevation, roll).</summary>
        AxisVectors Mode { get; set; }

        IDocumentSession Surface { get; }

        IFlowGroup Owner3 { get; }

        IPathSink Host { get; }

        Stage Style { get; }

        ISourceModel Controller { get; set; }

        LimitRange Grid { get; }

        AreaSelectionState Canvas { get; }

        S4.SoundSources.DllInterfaceTypes.IMouseHandles Mouse { get; }

        ArrayElement Context { get; }

        /// <summary>The key its plugins are registered under (its Content).</summary>
        FrameInfo Key { get; }

        PathState Timer { get; }

        IVector Cursor { get; }

        object Payload { get; }

        List<IProjectElement> Segments { get; }

        bool IsReady { get; }

        bool IsDirty { get; }

        bool IsOpen { get; }

        bool IsLoaded { get; }

        double Width { get; set; }

        double Height { get; set; }

        double Width2 { get; }

        double Height2 { get; }

        event Action Ready;

        event Action<object, ProjectChangeArgs> Updated2;

        event ProgressHandler2 Progressed;

        event EventHandler Completed;

        /// <summary>The same event as Changed (IShapeModel).</summary>
        event Action<object, ChangeArgs> nlmi;

        void Update(object source, ChangeFlags flags, BRASATRA.Focus.Model.ProjectChangedStage stage);

        void Update(object source, int kind, BRASATRA.Focus.Model.ProjectChangedStage stage);

        void Refresh();

        void Reset();

        void Show();

        /// <summary>The same as Update with these flags.</summary>
        void NotifyProjectChanged(object source, ChangeFlags flags, BRASATRA.Focus.Model.ProjectChangedStage stage);

        void Begin2();

        void End2();

        void Run(Action action);

        void Move(System.Drawing.PointF point);

        bool Contains(IWorkspaceItem other);

        double GetLength();

        object Clone2();

        GraphicsPath GetPath();

        List<GraphicsPath> GetOutlines(double angle, double radius, bool store);

        IEnumerable<IPosition> GetItems();

        void Assign(SourceTarget store, string key);

        void Unassign(SourceTarget store, string key);

        WeightList Anchor { get; }
    }
}
