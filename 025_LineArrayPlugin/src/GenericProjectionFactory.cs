/*
 * Adapts a typed provider to the untyped factory interface. It finds the collection item whose
 * Payload matches the given payload and hands that item to the typed provider. When nothing
 * matches it returns null, which lets a CompositeProjectionFactory move on to its next factory.
 */
using System;
using System.Linq;

namespace LineArrayPlugin
{
    class GenericProjectionFactory<TItem> : IProviderFactory where TItem : IPayloadHolder
    {
        private IItemCollection2<TItem> collection;

        private IProvider<TItem> concreteFactory;

        public GenericProjectionFactory(IItemCollection2<TItem> objects, IProvider<TItem> factory)
        {
            if (objects == null)
            {
                throw new ArgumentNullException("Cannot create generic projection" +
                                        " factory without object collection.");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("Cannot create generic projection" +
                                        " factory without concrete factory.");
            }
            collection = objects;
            concreteFactory = factory;
        }

        public IProvidedItem CreateProvider(object payload)
        {
            // Searches the collection's current Items on every call, so items added later are
            // found. When payloads repeat, the first item that matches by == wins.
            TItem item = collection.Items.FirstOrDefault(candidate => candidate.Payload == payload);
            if (item != null)
            {
                return concreteFactory.Provide(item);
            }
            else
            {
                return null;
            }
        }
    }
}
