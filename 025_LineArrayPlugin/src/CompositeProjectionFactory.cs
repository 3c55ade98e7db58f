/*
 * Combines several provider factories into one. It asks each factory in turn and returns the first
 * non-null provider. The constructor rejects a null sequence or one that contains null, then
 * copies the sequence into a list, so the order of the candidates decides which factory takes
 * precedence.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    class CompositeProjectionFactory : IProviderFactory
    {
        private List<IProviderFactory> factories;

        public CompositeProjectionFactory(IEnumerable<IProviderFactory> candidates)
        {
            ValidateFactories(candidates);
            StoreFactories(candidates);
        }

        public IProvidedItem CreateProvider(object payload)
        {
            // Order matters: when two factories handle the same payload, the earlier one wins. An
            // empty list, or a payload no factory handles, returns null.
            foreach (IProviderFactory factory in factories)
            {
                IProvidedItem provided = factory.CreateProvider(payload);

                if (provided != null)
                {
                    return provided;
                }
            }
            return null;
        }

        private void ValidateFactories(IEnumerable<IProviderFactory> candidates)
        {
            if (candidates == null)
            {
                throw new ArgumentNullException("Tried to create meta-projection-factory" +
                                        " with null argument.");
            }
            if (candidates.Contains((IProviderFactory)null))
            {
                throw new ArgumentException("Tried to create meta-projection-factory" +
                                        " with null factory.");
            }
        }

        private void StoreFactories(IEnumerable<IProviderFactory> candidates)
        {
            // The copy keeps later changes to the caller's sequence from affecting this factory.
            factories = new List<IProviderFactory>(candidates);
        }
    }
}
