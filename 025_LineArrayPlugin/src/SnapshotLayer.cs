/*
 * Displays the latest bitmap delivered by the registry's Changed event as a single image element,
 * positioned at the image's siwj point. The image is removed when Ready fires. Visibility is
 * copied from listener.ukwq at construction and on every pafu event.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LineArrayPlugin
{
	[System.ComponentModel.Composition.Export]
	internal class SnapshotLayer : VisuBase
	{
		public SnapshotLayer(IRegistry registry, MappingToggleState listener, IChannelIndices layerSize)
		{
			qvgf = Axis.Center;
			registry.Changed += showImage;
			registry.Ready += clearImage;
			this.listener = listener;
			this.layerSize = layerSize;
			this.listener.pafu += onListenerChanged;
			updateVisibility();
		}


		public override int Order => layerSize.Index07;

		public override bool IsVisible => isVisible;

		public override ICollection<IWarningElement> Items => visuControlsList;

		public override Axis HorizontalAlignment => Axis.Center;

		public override Axis VerticalAlignment => Axis.Center;

		public override Axis Anchor => Axis.Center;

		public override briz Kind => briz.Default;

		private void clearImage()
		{
			// qkol runs only when an image was actually removed.
			if (visuControlsList.Count > 0)
			{
				visuControlsList.Clear();
				qkol();
			}
		}

		private void onListenerChanged()
		{
			updateVisibility();
		}

		private void showImage(object sender, ElementChangedArgs e)
		{
			// The offsets are the span from siwj to siwk. For example, siwj at (1, 2) and siwk at
			// (4, 6) give offsets of 3 and 4.
			double offsetX = e.oivy.siwk.X - e.oivy.siwj.X;
			double offsetY = e.oivy.siwk.Y - e.oivy.siwj.Y;
			Bitmap bitmap = e.oivy;
			IWarningElement transferStarVisu = new ImageVisuShape(bitmap, offsetX, offsetY, default(Point2D), AxisScale.None, 1.0);

			// Only one image is kept: the first is added, and later ones replace slot 0.
			if (visuControlsList.Count == 0)
				visuControlsList.Add(transferStarVisu);
			else
				visuControlsList[0] = transferStarVisu;

			qvgd.chsv.dqde = e.oivy.siwj;
			qkol();
		}

		private void updateVisibility()
		{
			isVisible = listener.ukwq;
			qkol();
		}

		#region Fields
		private readonly MappingToggleState listener;
		private readonly IChannelIndices layerSize;
		private readonly List<IWarningElement> visuControlsList = new List<IWarningElement>();
		private bool isVisible = true;
		#endregion
	}
}
