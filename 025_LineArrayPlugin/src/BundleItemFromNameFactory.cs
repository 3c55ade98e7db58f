/*
 * Finds an item by its name-with-version string in two steps: the IItemFinder loads the file data
 * for the name, and the ISourceLoader wraps that data as an IItemView. No check sits between the
 * steps, so the loader receives whatever LoadFileData returns.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class BundleItemFromNameFactory : ILookupByName
    {
        private readonly IItemFinder bundleFromItemFactory;
        private readonly ISourceLoader itemFromGenSystemBundleFactory;

        public BundleItemFromNameFactory(IItemFinder bundleFromItemFactory, ISourceLoader itemFromGenSystemBundleFactory)
        {
            this.bundleFromItemFactory = bundleFromItemFactory;
            this.itemFromGenSystemBundleFactory = itemFromGenSystemBundleFactory;
        }

        public IItemView FindByName(string nameWithVersion)
        {
            var bundle = this.bundleFromItemFactory.LoadFileData(nameWithVersion);
            var item = this.itemFromGenSystemBundleFactory.LoadSource(bundle);
            return item;
        }
    }
}
