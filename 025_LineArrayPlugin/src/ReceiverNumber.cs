/*
 * Shows the source's Index as a single centered text label in the configured number color. The
 * label is built in the constructor and rebuilt on each color event, and its text is read from
 * Index only at those moments.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
	internal class ReceiverNumber : VisuBase, ElementVisuBase, ElementVisu, IDisposable
	{
		internal ReceiverNumber(IPlacedItem soundSource, IDockPanel regionColorSet, IChannelIndices layerInfo)
		{
			x2Left = layerInfo.Index17;
			this.soundSource = soundSource;
			this.regionColorSet = regionColorSet;
			this.regionColorSet.laxy += onColorsChanged;
			this.regionColorSet.laxz += onColorsChanged;

			updateColors();
			drawReceiver();
		}

		public override int Order
		{
			// One above Index17, the order the marker and background flag use, so the number sorts
			// one step after them.
			get { return x2Left + 1; }
		}

		public override ICollection<IChartLabel> Labels => graphicObjects;

		public override Axis HorizontalAlignment => Axis.Center;

		public override Axis VerticalAlignment => Axis.End;

		public override Axis Anchor => Axis.Start;

		#region IDisposable interface

		public void Dispose()
		{
			regionColorSet.laxy -= onColorsChanged;
			regionColorSet.laxz -= onColorsChanged;
		}
		#endregion

		#region Private Handles sound source and region color events
		private void onColorsChanged()
		{
			updateColors();
			drawReceiver();
		}

		private void onColorsChanged(List<long> changedColors)
		{
			updateColors();
			drawReceiver();
		}

		private void updateColors()
		{
			numberColor = regionColorSet.GetColor("Receiver_NumberColor");
		}

		private void drawReceiver()
		{
			// The label is positioned at y 0.00381, between the flag's tip at 0 and its top edge
			// at 0.00635.
			var nameReceiver = new ChartLegendItem(soundSource.Index.ToString(), new Point2D(0, 0.0038099999999999996),
				numberColor, 0.00275, AxisScale.Centered, false, ChartBorderStyle.None, false, false, 0);
			// Clearing and then adding keeps exactly one label in Labels.
			graphicObjects.Clear();
			graphicObjects.Add(nameReceiver);
			Invalidate();
		}
		#endregion

		#region Fields

		private readonly int x2Left;
		private readonly List<IChartLabel> graphicObjects = new List<IChartLabel>();

		private readonly IDockPanel regionColorSet;
		private readonly IPlacedItem soundSource;

		private IColorSetting numberColor;

		#endregion
	}
}
