/*
 * Exported IEntryFactory2 that hands its injected GuiFramework to each new ZoneProjector, so every
 * projector it creates makes its GUI calls through the same instance. Disposing a projector
 * detaches its event handlers.
 */
using System.ComponentModel.Composition;
using Geometry;

namespace LineArrayPlugin
{
    [Export(typeof (IEntryFactory2))]
    internal class ZoneProjectorFactory : IEntryFactory2
    {
        private readonly GuiFramework _guiFramework;

        public ZoneProjectorFactory(GuiFramework guiFramework)
        {
            _guiFramework = guiFramework;
        }

        public IChannelReader Create(IEditableItem area, IItemContainer zone)
        {
            return new ZoneProjector(area, zone, _guiFramework);
        }
    }
}
