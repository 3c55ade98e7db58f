/*
 * Creates a ModelNode for each content item, handing every node the same indices and path factory
 * given at construction.
 */
namespace LineArrayPlugin
{
    internal class ModelNodeFactory : IPathFactory
    {
        private readonly IChannelIndices indices;
        private readonly IPathFactoryFor pathFactory;


        public ModelNodeFactory(IChannelIndices indices, IPathFactoryFor pathFactory)
        {
            this.indices = indices;
            this.pathFactory = pathFactory;
        }


        public IItemMirror CreatePath(IContentItem item)
        {
            // Checks the item first, because the ModelNode constructor dereferences it
            // immediately.
            Guard.NotNull(item);
            return new ModelNode(item, indices, pathFactory);
        }
    }
}
