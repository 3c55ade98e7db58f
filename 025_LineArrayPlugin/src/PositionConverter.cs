/*
 * Casts the collection to a workspace item and wraps its Cursor and Anchor in a SpectraAndDelays
 * value.
 */
using System;

namespace LineArrayPlugin
{
    internal class PositionConverter : IElementResolver
    {
        public SpectraAndDelays Convert(IKeyedCollection collection) { var item = (IWorkspaceItem)collection; return new SpectraAndDelays(item.Cursor, item.Anchor); }
    }
}
