namespace LineArrayPlugin
{
    /// <summary>
    /// One box header of a line-array source as a link of a sound path (PathNode2): whether it is
    /// open, where it runs (Start to End), its turn (Bounds), its label, and the next link of the
    /// chain (Child, null at the end).
    /// </summary>
    internal interface IPath
    {
        bool IsEnabled { get; }

        IPosition Start { get; }

        IPosition End { get; }

        Extent Bounds { get; }

        IPath Child { get; }

        string Label { get; }
    }
}
