using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The editable view of one sound source (SceneController): its frame, its element headers
    /// and rows, its viewports, its label (Text) and the start and end of its axis; the events
    /// report what was added or removed.
    /// </summary>
    internal interface IDocumentView : IDisposable
    {
        DefaultSolver Owner { get; }

        /// <summary>Owner, under the name the layout export reads the source's placement by.</summary>
        DefaultSolver tvyx { get; }

        IEnumerable<IHeaderItem> Headers { get; }

        IEnumerable<IRowItem> Rows { get; }

        IEnumerable<IViewport> Views { get; }

        IHeaderItem Header { get; }

        string Text { get; set; }

        Point3D Start { get; }

        Point3D End { get; }

        TiltHandling Layout { get; }

        AnnotationList Key { get; }

        event Action<IEnumerable<IHeaderItem>> HeadersAdded;

        event Action<IEnumerable<IHeaderItem>> HeadersRemoved;

        event Action<IEnumerable<IRowItem>> RowsAdded;

        event Action<IEnumerable<IRowItem>> RowsRemoved;

        event Action<IEnumerable<IViewport>> ViewsAdded;

        event Action<IEnumerable<IViewport>> ViewsRemoved;

        event Action<string> TextChanged;

        void Rebuild();
    }

    /// <summary>
    /// How a source's tilt follows its rigging: the plugin's handlings (FixedOrientation,
    /// KeepSystemTiltAngle, DefinedSystemRollOff, UserDefinedMaximumRollOff) and the host's own
    /// (None, Free, Fixed, Locked, SelectableFree, SelectableFixed).
    /// </summary>
    internal enum TiltHandling
    {
        None,
        Free,
        Fixed,
        Locked,
        SelectableFree,
        SelectableFixed,
        FixedOrientation,
        KeepSystemTiltAngle,
        DefinedSystemRollOff,
        UserDefinedMaximumRollOff,
    }

    /// <summary>
    /// A sound source's part of the project as a workspace entry (a line array's sub-array
    /// session, with its view and its sub-array settings): what it holds (Payload), reading it
    /// back (Assign) and storing it (Unassign).
    /// </summary>
    internal interface IShapeWorkspace : IDocumentView, IAudioClip
    {
        object Payload { get; }

        void Assign(DataStore store, string id);

        void Unassign(DataStore store, string id);
    }
}
