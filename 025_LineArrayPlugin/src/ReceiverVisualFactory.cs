/*
 * Exported through MEF so a composition container can supply it. It holds the plane, colors and
 * layer indices and passes them unchanged into a new ReceiverVisual for each source given to
 * CreateJoint.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
	[Export]
	internal class ReceiverVisualFactory : IJointFactory
	{
		public ReceiverVisualFactory(IExtentSource projectionPlane, IDockPanel regionColorSet, IChannelIndices layerInfo)
		{
			this.projectionPlane = projectionPlane;
			this.regionColorSet = regionColorSet;
			this.layerInfo = layerInfo;
		}

		public ElementVisu CreateJoint(IPlacedItem soundSource)
		{
			return new ReceiverVisual(soundSource, projectionPlane, regionColorSet, layerInfo);
		}

		private readonly IExtentSource projectionPlane;
		private readonly IDockPanel regionColorSet;
		private readonly IChannelIndices layerInfo;
	}
}
