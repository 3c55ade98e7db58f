/*
 * Exported provider that builds a new ZoneProjection for each zone, all sharing the length source
 * given to the constructor; a null zone throws ArgumentNullException.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ZoneProjectionFactory : IProvider<IItemContainer>
    {
        public ZoneProjectionFactory(ILengthSource lengthSource)
        {
            this.lengthSource = lengthSource;
        }

        public IProvidedItem Provide(IItemContainer zone)
        {
            if (zone == null)
            {
                throw new ArgumentNullException("Cannot create projection when zone is null.");
            }

            return new ZoneProjection(zone, lengthSource);
        }

        private ILengthSource lengthSource;
    }
}
