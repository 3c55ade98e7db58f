/*
 * Builds point wires. Each CreatePoint call wraps the item in a LayerGroup at the given position,
 * with a new SelectionVisuFactory made from the three injected factories, the given metrics and
 * the item's Owner. Nothing is cached between calls.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ItemViewFactory : IPointFactory
    {
        private readonly IChannelWriterFactory channelWriterFactory;
        private readonly IWireFactory wireFactory;
        private readonly IWireBuilder wireBuilder;

        public ItemViewFactory(IChannelWriterFactory channelWriterFactory, IWireFactory wireFactory, IWireBuilder wireBuilder)
        {
            this.channelWriterFactory = channelWriterFactory;
            this.wireFactory = wireFactory;
            this.wireBuilder = wireBuilder;
        }

        public IWire CreatePoint(ISectionItem item, ElementMetrics metrics, int positionX, int positionY)
        {
            return new LayerGroup(item, new SelectionVisuFactory(wireFactory, wireBuilder, channelWriterFactory, metrics, item.Owner), positionX, positionY);
        }
    }
}
