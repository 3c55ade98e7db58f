namespace LineArrayPlugin
{
    /// <summary>
    /// One box of a source as the data engine lists it (IPathSink.GetPaths).
    /// </summary>
    internal interface IPathItem
    {
        /// <summary>The box's name; names starting with "noinput" mark boxes without an input.</summary>
        string Name { get; }

        /// <summary>The slot the box's input filter is set in (its row and column).</summary>
        eutx whvb { get; }
    }

    /// <summary>
    /// A listed box of a group view (SoundSourceGroupView): its key, row, column and item.
    /// </summary>
    internal interface IEntry2
    {
        SurfaceMaterial Key { get; }

        int Row { get; }

        int Column { get; }

        IPathItem Value { get; }
    }

    /// <summary>
    /// The listed boxes of a source, rebuilt when its boxes change; Value guards Entries.
    /// </summary>
    internal interface IValueHolder2
    {
        object Value { get; }

        System.Collections.Generic.IList<IEntry2> Entries { get; }

        event System.Action Invalidated;
    }

    /// <summary>
    /// A response handed out by the data engine (IPathSink.xfie); read it through
    /// ISpectralTransform.
    /// </summary>
    internal interface IResult
    {
    }
}
