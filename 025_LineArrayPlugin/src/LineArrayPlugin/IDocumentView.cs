using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The editable view of one sound source (SceneController): the section item (its frame, its
    /// element headers and rows, its viewports, its label and the start and end of its axis,
    /// ISectionItem), which is disposed with the source. It is the unit the project report
    /// validates for a loudspeaker (IEnabledUnit).
    /// </summary>
    internal interface IDocumentView : IEnabledUnit, IDisposable
    {
        /// <summary>Owner, under the name the layout export reads the source's placement by.</summary>
        DefaultSolver tvyx { get; }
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
