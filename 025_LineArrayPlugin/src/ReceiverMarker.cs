/*
 * Draws a receiver's point marker in two forms, an eight-point circle polygon and an X-shaped
 * cross, each in its own configured color. Lines and Marks check soundSource.IsVisible on every
 * read to decide which lists to return, so nothing is rebuilt when that changes and Activated only
 * triggers Invalidate. Color events rebuild both forms, while selection changes only recompute the
 * highlight state.
 */
using System;
using System.Collections.Generic;


namespace LineArrayPlugin
{
	internal class ReceiverMarker : VisuBase, ElementVisuBase, ElementVisu, IDisposable
	{
		#region Construction

		internal ReceiverMarker(IPlacedItem soundSource, IObjectCollection selectedItem,
			IDockPanel regionColorSet, IChannelIndices layerInfo)
		{
			this.layerInfo = layerInfo.Index17;
			this.soundSource = soundSource;
			this.soundSource.Activated += Invalidate;
			this.selectedItem = selectedItem;
			this.selectedItem.ValueChanged += onSelectionChanged;
			this.regionColorSet = regionColorSet;
			this.regionColorSet.laxy += onColorsChanged;
			this.regionColorSet.laxz += onColorsChanged;

			// This order makes the colors exist before rebuildShapes passes them into the new
			// shapes.
			updateMode();
			updateColors();
			rebuildShapes();
		}

		#endregion

		#region Interface

		public override int Order => layerInfo;

		public override ColorRole State => mode;

		public override ICollection<Shape> Lines
		{
			// When IsVisible is true these return the large lists, where rebuildShapes puts the
			// circle on the Marks side. Otherwise they return the small lists, which hold the
			// cross on the Lines side.
			get { return soundSource.IsVisible ? graphicShapeOfLargeSoundSources : graphicShapeOfSmallSoundSources; }
		}
		public override ICollection<Visu2> Marks
		{
			get { return soundSource.IsVisible ? visuWithIDListenersOfLargeSoundSources : visuWithIDListenersOfSmallSoundSources; }
		}

		public override Axis HorizontalAlignment => Axis.Center;

		public override Axis VerticalAlignment => Axis.End;

		public override Axis Anchor => Axis.Start;

		#endregion

		#region IDisposable interface

		public void Dispose()
		{
			soundSource.Activated -= Invalidate;
			selectedItem.ValueChanged -= onSelectionChanged;
			regionColorSet.laxy -= onColorsChanged;
			regionColorSet.laxz -= onColorsChanged;
		}
		#endregion

		#region Private Handles sound source and region color events

		/// <summary>
		/// Only the state follows the selection here. The shapes use no selection-dependent color,
		/// so nothing is rebuilt.
		/// </summary>
		private void onSelectionChanged(object sender)
		{
			updateMode();
		}

		private void onColorsChanged()
		{
			updateColors();
			rebuildShapes();
		}

		private void onColorsChanged(List<long> r)
		{
			updateColors();
			rebuildShapes();
		}

		private void updateMode()
		{
			mode = selectedItem.Value == soundSource.Payload ? ColorRole.Highlighted : ColorRole.Normal;
			// Unlike the background flag, this notifies on every call, even when the mode is
			// unchanged.
			NotifyStateChanged();
		}

		private void updateColors()
		{
			graphicCircleObject = regionColorSet.GetColor("Receiver_CircleColor");
			graphicCrossObject = regionColorSet.GetColor("Receiver_CrossColor");
		}

		private void rebuildShapes()
		{
			// The radius is diameter / 2 = 0.0007. Points every 45 degrees give an octagon; for
			// example, the 45-degree corner is at about (0.000495, 0.000495).
			double diameter = 2 * 0.0007;
			var contour = new PointList(new System.Collections.Generic.List<Point2D>()
			{
				new Point2D(diameter / 2 * System.Math.Cos(0), diameter /2 * System.Math.Sin(0)),
				new Point2D(diameter / 2 * System.Math.Cos(45 *System.Math.PI / 180.0), diameter /2 * System.Math.Sin(45 * System.Math.PI / 180.0)),
				new Point2D(diameter / 2 * System.Math.Cos(90 *System.Math.PI / 180.0), diameter /2 * System.Math.Sin(90 * System.Math.PI / 180.0)),
				new Point2D(diameter / 2 * System.Math.Cos(135*System.Math.PI / 180.0), diameter /2 * System.Math.Sin(135*System.Math.PI / 180.0)),
				new Point2D(diameter / 2 * System.Math.Cos(180*System.Math.PI / 180.0), diameter /2 * System.Math.Sin(180*System.Math.PI / 180.0)),
				new Point2D(diameter / 2 * System.Math.Cos(225 *System.Math.PI / 180.0), diameter /2 * System.Math.Sin(225 * System.Math.PI / 180.0)),
				new Point2D(diameter / 2 * System.Math.Cos(270 *System.Math.PI / 180.0), diameter /2 * System.Math.Sin(270 * System.Math.PI / 180.0)),
				new Point2D(diameter / 2 * System.Math.Cos(315 *System.Math.PI / 180.0), diameter /2 * System.Math.Sin(315 * System.Math.PI / 180.0))
			});

			visuWithIDListenersOfLargeSoundSources.Clear();
			visuWithIDListenersOfLargeSoundSources.Add(new ColorizedVisu(graphicCircleObject, contour));

			// The half-width is 0.00075, so each diagonal spans 0.0015 in both x and y, corner to
			// corner.
			double crossWidth = 1.5 / 2 / 1000;
			Point2D v11 = new Point2D(-1 * crossWidth, 1 * crossWidth); // Top-left
			Point2D v21 = new Point2D(1 * crossWidth, -1 * crossWidth); // Bottom-right

			Point2D v12 = new Point2D(1 * crossWidth, 1 * crossWidth); // Top-right
			Point2D v22 = new Point2D(-1 * crossWidth, -1 * crossWidth); // Bottom-left

			// Both lists are cleared before refilling, so repeated color events never pile up
			// shapes.
			graphicShapeOfSmallSoundSources.Clear();
			graphicShapeOfSmallSoundSources.Add(new OutlineVisu(new List<Point2D>() { v11, v21 }, graphicCrossObject));
			graphicShapeOfSmallSoundSources.Add(new OutlineVisu(new List<Point2D>() { v12, v22 }, graphicCrossObject));


			Invalidate();
		}

		#endregion

		#region Fields

		private readonly int layerInfo;
		private readonly IDockPanel regionColorSet;

		private readonly List<Shape> graphicShapeOfSmallSoundSources = new List<Shape>();
		private readonly List<Visu2> visuWithIDListenersOfSmallSoundSources = new List<Visu2>();

		private readonly IObjectCollection selectedItem;
		private readonly IPlacedItem soundSource;
		private readonly List<Shape> graphicShapeOfLargeSoundSources = new List<Shape>();
		private readonly List<Visu2> visuWithIDListenersOfLargeSoundSources = new List<Visu2>();

		private ColorRole mode;
		private IColorSetting graphicCircleObject;
		private IColorSetting graphicCrossObject;
		#endregion
	}
}
