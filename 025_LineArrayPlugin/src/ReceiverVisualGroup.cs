/*
 * Combines the three per-receiver visuals (marker, filled flag and index label) into one group
 * that shares the same source, selection, colors and layer indices. The group is positioned by
 * projecting the source's placement through the plane's extent. That position is recomputed on
 * construction, whenever the placement raises yogo, and whenever the plane is resized. Dispose
 * detaches both handlers and disposes all three children.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class ReceiverVisualGroup : VisuBase, ElementVisuBase, ElementVisu, IDisposable
	{
		internal ReceiverVisualGroup(IObjectCollection selectedItem, IObjectCollection set_at_the_limit, IPlacedItem soundSource, IExtentSource projectionPlane, IDockPanel regionColorSet, IChannelIndices layerInfo)
		{
			soundSourcePlacement = soundSource.Owner;
			soundSourcePlacement.yogo += updateOrientation;

			this.projectionPlane = projectionPlane;
			this.projectionPlane.Resized += updateOrientation;

			this.layerInfo = layerInfo;

			soundSource2DView = new ReceiverMarker(soundSource, selectedItem, regionColorSet, layerInfo);
			soundSource3DView = new ReceiverBackground(soundSource, selectedItem, set_at_the_limit, regionColorSet, layerInfo);
			receiverNameVisu = new ReceiverNumber(soundSource, regionColorSet, layerInfo);

			// Children returns this same list, so the group exposes exactly these three elements.
			groupOfElements.AddRange(new List<ElementVisu>() { soundSource2DView, soundSource3DView, receiverNameVisu });

			AddChildren(groupOfElements);
			// Called last so the group has a position before any event arrives.
			updateOrientation();
		}

		public override int Order => layerInfo.Index17;

		public override ICollection<ElementVisu> Children => groupOfElements;

		public override Axis HorizontalAlignment => Axis.Center;

		public override Axis VerticalAlignment => Axis.End;

		public override Axis Anchor => Axis.Start;

		#region IDisposable interface

		public void Dispose()
		{
			soundSourcePlacement.yogo -= updateOrientation;
			projectionPlane.Resized -= updateOrientation;

			soundSource2DView.Dispose();
			soundSource3DView.Dispose();
			receiverNameVisu.Dispose();
		}
		#endregion

		#region Private Handles placement changes
		/// <summary>
		/// Runs at construction, on placement changes and plane resizes, and recomputes the group
		/// position from the placement and the plane's extent.
		/// </summary>
		private void updateOrientation()
		{
			Point2D newOrientation = projectionPlane.Extent.sojr(soundSourcePlacement.wdlw(IPosition.qbyr()));
			// The projected point is written into qvgd.chsv.dqde, the same slot SnapshotLayer sets
			// from an image's origin.
			qvgd.chsv.dqde = newOrientation;
		}
		#endregion

		#region Fields

		private readonly List<ElementVisu> groupOfElements = new List<ElementVisu>();
		private readonly IExtentSource projectionPlane;
		private readonly DefaultSolver soundSourcePlacement;
		private readonly IChannelIndices layerInfo;

		private readonly ReceiverMarker soundSource2DView;
		private readonly ReceiverBackground soundSource3DView;
		private readonly ReceiverNumber receiverNameVisu;
		#endregion
	}
}
