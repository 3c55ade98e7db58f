namespace LineArrayPlugin
{
    /// <summary>
    /// One box header of a line-array source as a link of a sound path (PathNode2): whether it is
    /// open, where it runs (Start to End), its turn (Bounds), its label, and the next link of the
    /// chain (Child, also Next; null at the end); and, for the array presets, the splay angles of
    /// the joint above it (Values) with the chosen one (SelectedIndex).
    /// </summary>
    internal interface IPath
    {
        bool IsEnabled { get; }

        IPosition Start { get; }

        IPosition End { get; }

        Extent Bounds { get; }

        IPath Child { get; }

        string Label { get; }

        IPath Next { get; }

        System.Collections.Generic.IList<double> Values { get; }

        int SelectedIndex { get; set; }
    }
}
