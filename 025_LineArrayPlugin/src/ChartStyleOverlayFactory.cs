/*
 * MEF-exported factory that keeps the extent source, theme manager and layer info from its
 * importing constructor. ResolveEndpoint wraps each container passed to it in a new
 * ZoneSegmentVisual built from those three values.
 */
using System.ComponentModel.Composition;

using S4.Core;

using S4.GUI.Interfaces;

namespace LineArrayPlugin
{
	[Export]
	internal class ChartStyleOverlayFactory : IEndpointResolver
	{
		[ImportingConstructor]
		public ChartStyleOverlayFactory(
			IExtentSource extentSource,
			IDockPanel themeManager,
			IChannelIndices layerInfo)
		{
			this.extentSource = extentSource;
			this.themeManager = themeManager;
			this.layerInfo = layerInfo;
		}

		public IWire ResolveEndpoint(IItemContainer container)
		{
			return new ZoneSegmentVisual(container, extentSource, themeManager, layerInfo);
		}

		private IExtentSource extentSource;
		private IDockPanel themeManager;
		private IChannelIndices layerInfo;
	}
}
