using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// One box of a line-array chain as the array views and presets walk it (PathNode2): whether
    /// it is open, its ends, its turn, the next box (Child, also Next) and its label, and the
    /// splay angles of the joint above it (Values) with the chosen one (SelectedIndex).
    /// </summary>
    internal interface IPath
    {
        bool IsEnabled { get; }

        IPosition Start { get; }

        IPosition End { get; }

        Extent Bounds { get; }

        IPath Child { get; }

        IPath Next { get; }

        string Label { get; }

        IList<double> Values { get; }

        int SelectedIndex { get; set; }
    }
}
