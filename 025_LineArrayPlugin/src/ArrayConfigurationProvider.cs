/*
 * Casts a section's payload to a keyed collection, throwing InvalidCastException when it is
 * another type.
 */
namespace LineArrayPlugin
{
    internal class ArrayConfigurationProvider : ICollectionFactory
    {
        public IKeyedCollection Create(ISectionItem section)
        {
            return (IKeyedCollection)section.Payload;
        }
    }
}
