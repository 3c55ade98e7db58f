namespace LineArrayPlugin
{
    /// <summary>
    /// Builds a sound source (TItem) from its catalog tile (TData) and its data-engine
    /// implementation, placed and wired into the project's channels. Builders are chained: a
    /// decorating builder (ObservedBuilder) sets itself as the Parent of the one it wraps, so the
    /// built sources clone themselves through the outermost builder.
    /// </summary>
    internal interface IGenericBuilder<TItem, TData, TImplementation>
    {
        IGenericBuilder<TItem, TData, TImplementation> Parent { get; set; }

        TItem Build(TData data, TImplementation implementation, IPlacement placement, IVector first, IVector second, ChainConfig chain, IObjectCollection selection);
    }
}
