/*
 * Serves a single key-value entry for one plug-in id. The constructor rejects null arguments and
 * obtains the entry from the handler once, and GetKeyValues returns it only for that id.
 */
namespace LineArrayPlugin
{
    internal class SecondaryPropertiesAdapter : IKeyValueSource
    {
        private readonly IKeyValue keyValue;
        private readonly object pluginId;

        public SecondaryPropertiesAdapter(S4.Plugin.SecondaryProperties.ISecondaryPropertiesController plugin, object pluginId, ISecondaryPropertiesHandler adapterFactory)
        {
            Guard.NotNull(plugin, nameof(plugin));
            Guard.NotNull(pluginId, nameof(pluginId));
            Guard.NotNull(adapterFactory, nameof(adapterFactory));
            this.pluginId = pluginId;
            this.keyValue = adapterFactory.GetSecondary(plugin);
        }

        public OptionalValue<IKeyValue> GetKeyValues(object id)
        {
            // Both operands are typed object, so == compares references; an equal string or boxed
            // value from another instance does not match.
            if (!(id == this.pluginId))
            {
                // Any other id gets the value from OptionalValue.ihkt.
                return OptionalValue<IKeyValue>.ihkt();
            }
            return new OptionalValue<IKeyValue>(this.keyValue);
        }
    }
}
