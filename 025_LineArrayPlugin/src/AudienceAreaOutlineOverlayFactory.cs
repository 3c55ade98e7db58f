/*
 * Builds one audience area outline overlay per area, giving each its own monitor from
 * childFactory.CreateChild(area) along with the shared theme manager and the layer index Index13.
 * The constructor and GetEndpoint both reject null arguments with an ArgumentNullException that
 * carries no parameter name.
 */
using System;
using System.ComponentModel.Composition;

using BRASATRA.Drawing.Themes.Interfaces;

using S4.GUI.Interfaces;


namespace LineArrayPlugin
{
	[Export]
	internal class AudienceAreaOutlineOverlayFactory : IEndpointSource
	{
		public AudienceAreaOutlineOverlayFactory(
			IDockPanel themeManager,
			IChannelIndices layerInfo,
			IChildFactory childFactory)
		{
			this.checkNotNull(themeManager);
			this.checkNotNull(layerInfo);
			this.checkNotNull(childFactory);

			this.themeManager = themeManager;
			this.layerInfo = layerInfo;
			this.childFactory = childFactory;
		}

		public IWire GetEndpoint(IEditableItem area, DefaultSolver bounds)
		{
			this.checkNotNull(area);
			this.checkNotNull(bounds);

			return new AudienceAreaOutlineOverlay(
				area,
				this.childFactory.CreateChild(area),
				this.themeManager,
				this.layerInfo.Index13);
		}

		private void checkNotNull(object value)
		{
			if (value == null) throw new ArgumentNullException();
		}

		private IDockPanel themeManager;
		private IChannelIndices layerInfo;
		private readonly IChildFactory childFactory;
	}
}
