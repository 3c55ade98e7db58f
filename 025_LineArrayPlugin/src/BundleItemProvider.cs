/*
 * Resolves a name-with-version string to an IItemView in two steps: the INameResolver turns the
 * name into an identifier, then the IFieldLookup returns the item for that identifier.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class BundleItemProvider : IKeyLookup
    {
        private readonly INameResolver systemDefinitionBundleDurableIdentifierFactory;

        private readonly IFieldLookup genericDurableSystemDefinitionFactory;

        public BundleItemProvider(
            INameResolver systemDefinitionBundleDurableIdentifierFactory,
            IFieldLookup genericDurableSystemDefinitionFactory)
        {
            this.systemDefinitionBundleDurableIdentifierFactory = systemDefinitionBundleDurableIdentifierFactory;
            this.genericDurableSystemDefinitionFactory = genericDurableSystemDefinitionFactory;
        }

        /// <summary>
        /// The resolved identifier is passed on unchecked, and FindField's result is returned as
        /// is.
        /// </summary>
        public IItemView Lookup(string nameWithVersion)
        {
            var identifier = this.systemDefinitionBundleDurableIdentifierFactory.Resolve(nameWithVersion);
            var item = this.genericDurableSystemDefinitionFactory.FindField(identifier);
            return item;
        }
    }
}
