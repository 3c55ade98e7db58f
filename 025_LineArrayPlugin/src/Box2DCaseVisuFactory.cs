/*
 * Builds a SoundSourceOutlineVisual for each header item and extent source, sharing the selection,
 * theme resources and channel indices injected once at construction.
 */
namespace LineArrayPlugin
{
    internal class Box2DCaseVisuFactory : IWireBuilder
    {
        #region IWireBuilder implementation
        #region Facade
        /// <summary>
        /// Each call creates a new visual; CompositeElementVisu uses an IWireBuilder like this one
        /// to add the case view on its projection plane.
        /// </summary>
        public IChildView BuildWire(IHeaderItem element, IExtentSource extentSource)
        {
            return new SoundSourceOutlineVisual(element, extentSource, this.channelIndices, this.selection, this.themeManager);
        }
        #endregion // Facade
        #endregion // IWireBuilder implementation

        #region Construction and destruction
        public Box2DCaseVisuFactory(IObjectCollection selection, ThemeResources themeManager, IChannelIndices channelIndices)
        {
            this.selection = selection;
            this.themeManager = themeManager;
            this.channelIndices = channelIndices;
        }
        #endregion // Construction and destruction

        #region Implementation
        #region Fields
        private readonly IObjectCollection selection;
        private readonly ThemeResources themeManager;
        private readonly IChannelIndices channelIndices;
        #endregion // Fields
        #endregion // Implementation
    }
}
