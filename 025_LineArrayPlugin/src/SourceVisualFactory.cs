/*
 * Creates one ReceiverVisualGroup per placed source and gives every group the same selection, flag
 * collection, plane, colors and layer indices. All five are checked at construction and the fields
 * are readonly, so Write never starts with a null dependency.
 */
using System;

namespace LineArrayPlugin
{
	internal class SourceVisualFactory : IWireWriter<IPlacedItem>
	{
		public SourceVisualFactory(IObjectCollection selectedItem, IObjectCollection set_at_the_limit, IExtentSource projectionPlane, IDockPanel regionColorSet, IChannelIndices layerInfo)
		{
			throwIfNull(selectedItem);
			throwIfNull(set_at_the_limit);
			throwIfNull(projectionPlane);
			throwIfNull(regionColorSet);
			throwIfNull(layerInfo);

			this.selectedItem = selectedItem;
			this.set_at_the_limit = set_at_the_limit;
			this.projectionPlane = projectionPlane;
			this.regionColorSet = regionColorSet;
			this.layerInfo = layerInfo;
		}

		public ElementVisuBase Write(IPlacedItem soundSource)
		{
			return new ReceiverVisualGroup(selectedItem, set_at_the_limit, soundSource, projectionPlane, regionColorSet, layerInfo);
		}

		private void throwIfNull(object objectValue)
		{
			// Throws a parameterless ArgumentNullException, so the exception names no argument.
			if (objectValue == null)
				throw new ArgumentNullException();
		}

		private readonly IObjectCollection selectedItem;
		private readonly IObjectCollection set_at_the_limit;
		private readonly IExtentSource projectionPlane;
		private readonly IDockPanel regionColorSet;
		private readonly IChannelIndices layerInfo;
	}
}
