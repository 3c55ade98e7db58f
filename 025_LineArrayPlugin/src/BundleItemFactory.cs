/*
 * Exported ISourceLoader that turns each IBinaryPayload into a new BundleItem, passing along the
 * four dependencies given at construction. It stores them without null checks, so a null
 * dependency is caught only when BundleItem's constructor checks it during LoadSource.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class BundleItemFactory : ISourceLoader
    {
        private readonly IRecordWriter itemFromGenSystemBundleFactory;

        private readonly IOrderService commandObjectFactory;

        private readonly DatabaseService localServer;

        private readonly IProjectInfo applicationCustomization;

        public BundleItemFactory(
            IRecordWriter   itemFromGenSystemBundleFactory,
            IOrderService   commandObjectFactory,
            DatabaseService localServer,
            IProjectInfo    applicationCustomization)
        {
            this.localServer = localServer;
            this.applicationCustomization = applicationCustomization;
            this.commandObjectFactory = commandObjectFactory;
            this.itemFromGenSystemBundleFactory = itemFromGenSystemBundleFactory;
        }

        /// <summary>
        /// Each call converts the payload again and returns a new item; nothing is cached.
        /// </summary>
        public IItemView LoadSource(IBinaryPayload genSystemBundle)
        {
            return new BundleItem(
                genSystemBundle, 
                itemFromGenSystemBundleFactory, 
                commandObjectFactory, 
                localServer, 
                applicationCustomization);
        }
    }
}
