/*
 * Exported for MEF composition, this factory creates an ArrowPositioner for each line segment it
 * is given. The constructor rejects a null height source, and every positioner it creates shares
 * that same instance.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    class HorizontalLineProjectionFactory : IProvider<ILabelItem>
    {
        private ILengthSource maxHeight;

        public HorizontalLineProjectionFactory(ILengthSource globalMaxHeight)
        {
            if (globalMaxHeight == null)
            {
                throw new ArgumentNullException("Cannot create horizontal line segment " +
                                        "projection factory without valid " +
                                        "global max height.");
            }

            maxHeight = globalMaxHeight;
        }


        public IProvidedItem Provide(ILabelItem lineSegment)
        {
            // A new positioner is created on each call, and nothing is cached.
            return new ArrowPositioner(lineSegment, maxHeight);
        }
    }
}
