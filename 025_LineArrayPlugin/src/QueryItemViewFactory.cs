/*
 * Each BuildPoint call wraps the item in a LayerGroup at the given position. It uses a new
 * SoundSourceShiftedVisuFactory built from the given extent source, the item's Owner, and the
 * shared theme resources and channel writer.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class QueryItemViewFactory : IPointBuilder
    {
        private readonly ThemeResources themeResources;
        private readonly IChannelWriter channelWriter;

        public QueryItemViewFactory(ThemeResources themeResources, IChannelWriter channelWriter)
        {
            this.themeResources = themeResources;
            this.channelWriter = channelWriter;
        }

        public IWire BuildPoint(ISectionItem item, IExtentSource extentSource, int positionX, int positionY)
        {
            return new LayerGroup(item, new SoundSourceShiftedVisuFactory(extentSource, item.Owner, themeResources, channelWriter), positionX, positionY);
        }
    }
}
