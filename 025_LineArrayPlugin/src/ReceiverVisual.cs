/*
 * Builds a standalone receiver visual with one ReceiverMarker as its only child and a closed flag
 * outline drawn 0.0005 wide with round caps. The marker gets a selection store of its own, seeded
 * with the source's Payload, instead of a shared selection.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class ReceiverVisual : VisuBase
	{
		public ReceiverVisual(IPlacedItem soundSource, IExtentSource projectionPlane, IDockPanel regionColorSet, IChannelIndices layerInfo)
		{
			projectionBinding = new ProjectionBinding(soundSource.Owner, projectionPlane, qvgd);

			var selection = new StateStoreImpl();
			selection.Add(soundSource.Payload);

			children.Add(new ReceiverMarker(soundSource, selection, regionColorSet, layerInfo));
			outlines.Add(new OutlineVisu(OutlineShapes.GetFlagOutlinePoints(), regionColorSet.GetColor("Receiver_FlagOutlineColor"), outlineWidth, FillMode.Default, LineCap.Round));
		}

		public override ICollection<ElementVisu> Children => children;

		public override ICollection<Shape> Lines => outlines;

		#region Fields

		private const double outlineWidth = 0.0005;

		private readonly ProjectionBinding projectionBinding;
		private readonly List<ElementVisu> children = new List<ElementVisu>();
		private readonly List<Shape> outlines = new List<Shape>();

		#endregion
	}
}
