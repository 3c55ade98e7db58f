/*
 * Adapts a section item to IPositionOrientation by wrapping it in a new PositionOrientationAdapter
 * on every call.
 */
using System.ComponentModel.Composition;
using S4.Plugin.PositionOrientation;

namespace LineArrayPlugin
{
    [Export]
    class PositionOrientationFactory : IPositionProvider
    {
        public IPositionOrientation GetPositionOrientation(ISectionItem item)
        {
            return new PositionOrientationAdapter(item);
        }
    }
}
