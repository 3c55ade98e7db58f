/*
 * MEF-exported factory that, for each container passed to BuildEndpoint, creates a
 * ZoneOutlineVisual. Each one shares the highlight tracker, theme manager and layer info given to
 * the constructor.
 */
using System.ComponentModel.Composition;

using S4.Core;

using S4.GUI.Interfaces;

namespace LineArrayPlugin
{
	[Export]
	internal class CrossingAreaOverlayFactory : IEndpointBuilder
	{
		public CrossingAreaOverlayFactory(
			IObjectCollection highlightedObject,
			IDockPanel themeManager,
			IChannelIndices layerInfo)
		{
			this.highlightedObject = highlightedObject;
			this.themeManager = themeManager;
			this.layerInfo = layerInfo;
		}

		public IWire BuildEndpoint(IItemContainer container)
		{
			return new ZoneOutlineVisual(container, highlightedObject, themeManager, layerInfo);
		}

		private readonly IObjectCollection highlightedObject;
		private readonly IDockPanel themeManager;
		private readonly IChannelIndices layerInfo;
	}
}
