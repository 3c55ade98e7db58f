/*
 * Builds a new VenueLayoutNode for each container it is asked about, passing on the channel
 * indices, path provider and path resolver it was given. Each node subscribes to its container, so
 * the caller is responsible for disposing it, as SelectExistingState does on exit.
 */
namespace LineArrayPlugin
{
    internal class VenueLayoutNodeFactory : IPathFinder
    {
        readonly IChannelIndices channelIndices;
        readonly IPathProvider pathProvider;
        readonly IPathResolver pathResolver;

        public VenueLayoutNodeFactory(IChannelIndices style, IPathProvider collapsedFactory, IPathResolver expandedFactory)
        {
            channelIndices = style;
            pathProvider = collapsedFactory;
            pathResolver = expandedFactory;
        }

        public IHandlerBase FindPath(IItemContainer system)
        {
            return new VenueLayoutNode(system, channelIndices, pathProvider, pathResolver);
        }
    }
}
