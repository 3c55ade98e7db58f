/*
 * Creates MouseHandleLineVisual views for header items by joining per-call arguments with the
 * record source, selection and theme resources fixed at construction; CompositeElementVisu
 * consumes an IWireFactory to build its aiming line.
 */
namespace LineArrayPlugin
{
    using S4.Utils;

    internal class ElementVisuFactory : IWireFactory
    {
        #region IWireFactory implementation
        #region Facade
        /// <summary>
        /// A new visual is made per call; recordSource is inserted after extentSource, and the
        /// shared selection and theme follow zOrder in the constructor arguments.
        /// </summary>
        public IChildView CreateWire(IHeaderItem element, IExtentSource extentSource, int zOrder, ElementMetrics parentPosition)
        {
            return new MouseHandleLineVisual(element, extentSource, this.recordSource, zOrder, this.selection, this.themeManager, parentPosition);
        }
        #endregion // Facade
        #endregion // IWireFactory implementation

        #region Construction and destruction
        public ElementVisuFactory(IRecordSource recordSource, IObjectCollection selection, ThemeResources themeManager)
        {
            this.recordSource = recordSource;
            this.selection = selection;
            this.themeManager = themeManager;
        }
        #endregion // Construction and destruction

        #region Implementation
        #region Fields
        private readonly IRecordSource recordSource;
        private readonly IObjectCollection selection;
        private readonly ThemeResources themeManager;
        #endregion // Fields
        #endregion // Implementation
    }
}
