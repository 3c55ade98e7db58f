/*
 * MEF-exported factory that keeps the theme manager and layer info from its importing constructor.
 * It wraps each reference point passed to CreateEndpoint in a new ReferencePointOverlay, whose
 * constructor throws ArgumentNullException for a null reference point.
 */
using System.ComponentModel.Composition;

using BRASATRA.Drawing.Themes.Interfaces;

using S4.GUI.Interfaces;


namespace LineArrayPlugin
{
	[Export]
	internal class ReferencePointOverlayFactory : IEndpointFactory
	{
		[ImportingConstructor]
		public ReferencePointOverlayFactory(IDockPanel themeManager, IChannelIndices layerInfo)
		{
			this.themeManager = themeManager;
			this.layerInfo = layerInfo;
		}

		public IWire CreateEndpoint(IValueControl referencePoint)
		{
			return new ReferencePointOverlay(
				referencePoint,
				themeManager, 
				layerInfo);
		}

		private readonly IDockPanel themeManager;
		private readonly IChannelIndices layerInfo;
	}
}
