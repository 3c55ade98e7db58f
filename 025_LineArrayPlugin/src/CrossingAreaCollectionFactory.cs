/*
 * MEF-exported factory that keeps a connector, theme manager, layer info and wire source. For each
 * container passed to ReadEndpoint it creates a new CrossingAreaCollection, which uses the
 * connector to find that container's areas.
 */
using System.ComponentModel.Composition;
using S4.Core;
using S4.GUI.Interfaces;
using S4.Plugin.Persistence;

namespace LineArrayPlugin
{
    [Export]
    internal class CrossingAreaCollectionFactory : IEndpointReader
    {
        public CrossingAreaCollectionFactory(IConnector2 connector, IDockPanel themeManager, IChannelIndices layerInfo, IWireFromSource wireSource)
        {
            this.connector = connector;
            this.themeManager = themeManager;
            this.layerInfo = layerInfo;
            this.wireSource = wireSource;
        }

        public IWire ReadEndpoint(IItemContainer container)
        {
            return new CrossingAreaCollection(container, this.connector, this.themeManager, this.layerInfo, this.wireSource);
        }

        private readonly IConnector2 connector;
        private readonly IDockPanel themeManager;
        private readonly IChannelIndices layerInfo;
        private readonly IWireFromSource wireSource;
    }
}
