namespace LineArrayPlugin
{
    using S4.ObjectModel.Interfaces;

    /// <summary>
    /// Makes the data object a calculation depends on for a source (ISourceItem): it tells the
    /// calculation when the source's acoustics change.
    /// </summary>
    internal class AcousticSourceFactory : IItemFactory
    {
        public ISourceItem Create(IKeyedCollection collection)
        {
            return new AcousticSourceItem(collection);
        }
    }

    /// <summary>
    /// A source as a data object of the calculation: updated when the source's signal network is
    /// replaced (Ready) and when its boxes or their placement change in the data engine.
    /// </summary>
    internal class AcousticSourceItem : DataObject2, ISourceItem
    {
        public AcousticSourceItem(IKeyedCollection source)
            : base(DataObjectType.ToolTrace)
        {
            Guard.NotNull(source, nameof(source));
            Source = source;
            Source.Ready += NotifyUpdated;
            var item = source.Payload as IWorkspaceItem;
            if (item != null && item.Host != null)
            {
                item.Host.Changed += NotifyUpdated;
            }
        }

        public IKeyedCollection Source { get; }
    }
}
