/*
 * Marks the reference point's height with a round marker in the Rigging_AngleColor color and an
 * "R" label, moved to y = referencePoint.Value. Visibility needs two things: the overlay must be
 * shown, which only Disconnect sets and Connect clears, and the reference point must be enabled,
 * which is re-checked on its Toggled event. Theme changes rebuild both the label and the marker,
 * while value changes only move the transform.
 */
using System;
using System.Collections.Generic;
using S4.GUI.Interfaces;
using S4.Geometry;
using BRASATRA.Drawing.Themes.Interfaces;

namespace LineArrayPlugin
{
	internal class ReferencePointOverlay : VisuBase, IWire, ElementVisuBase, ElementVisu, IDisposable
	{
		public ReferencePointOverlay(IValueControl referencePoint, IDockPanel themeManager, IChannelIndices layerInfo)
		{
			if (referencePoint == null) throw new ArgumentNullException("referencePoint");
			if (themeManager == null) throw new ArgumentNullException("themeManager");
			if (layerInfo == null) throw new ArgumentNullException("layerInfo");

			this.referencePoint = referencePoint;
			this.referencePoint.Toggled += updateVisibility;
			this.referencePoint.ValueChanged += onValueChanged;

			this.themeManager = themeManager;
			this.themeManager.ThemeChanged += onThemeChanged;
			this.themeManager.ColorsRemovedFromCache += onThemeChanged;

			this.layerInfo = layerInfo;

			// shown starts false, so the overlay stays hidden until Disconnect is called.
			onThemeChanged();
			updatePosition();
			updateVisibility();
		}

		private void updateVisibility() { Visible = shown && referencePoint.Enabled; }

		public override int ZIndex
		{
			get { return layerInfo.Index21; }
		}

		public override ICollection<Visu2> Series
		{
			get { return markers; }
		}

		public override ICollection<IChartLabel> Labels
		{
			get { return labels; }
		}

		public void Dispose()
		{
			referencePoint.Toggled -= updateVisibility;
			referencePoint.ValueChanged -= onValueChanged;
			themeManager.ThemeChanged -= onThemeChanged;
			themeManager.ColorsRemovedFromCache -= onThemeChanged;
		}

		public void Connect() { shown = false; updateVisibility(); }

		public void Disconnect() { shown = true; updateVisibility(); }

		private void onThemeChanged()
		{
			updateLines();
			updateMarker();
		}

		private void updateLines()
		{
			labels.Clear();

			// The label sits LabelOffset to the left of the marker, at the same height.
			ChartLegendItem xAxisLine = new ChartLegendItem(
				"R",
				new Point2D(-LabelOffset, 0.0),
				themeManager.GetColor("ColorPlot"),
				LabelSize,
				AxisScale.Left, false,
				ChartBorderStyle.BottomRightOnLeftTop, false, false,
				0);

			labels.Add(xAxisLine);
		}

		private void onValueChanged(double value)
		{
			updatePosition();
		}

		private void updatePosition()
		{
			// Only y follows the value; the x offset stays 0.
			Transform.Translation.Offset = new Point2D(0.0, referencePoint.Value);
		}

		private void onThemeChanged(List<long> ids)
		{
			onThemeChanged();
		}

		private void updateMarker()
		{
			// Remove old markers.
			markers.Clear();

			List<Point2D> vertices = new List<Point2D>();
			// There are 32 vertices with x from Sin and y from Cos, so the first is at (0,
			// MarkerRadius) and the one a quarter turn later is at (MarkerRadius, 0).
			for (int k = 0; k < 32; k++)
			{
				vertices.Add(new Point2D(MarkerRadius * Math.Sin((double)k / 32 * 2 * Math.PI), MarkerRadius * Math.Cos((double)k / 32 * 2 * Math.PI)));
			}

			PointList contour = new PointList(vertices);
			marker = new ColorizedVisu(themeManager.GetColor("Rigging_AngleColor"), contour);

			// adding the markers
			markers.Add(marker);

			// EVENT INVOKE
			base.OnShapesChanged();
		}

		private const double LabelSize = 0.00238125;
		private const double MarkerRadius = 0.0008;
		private const double LabelOffset = 0.0030;
		private readonly IChannelIndices layerInfo;
		private readonly IValueControl referencePoint;
		private readonly IDockPanel themeManager;
		private readonly List<Visu2> markers = new List<Visu2>();
		private ColorizedVisu marker;
		private readonly List<IChartLabel> labels = new List<IChartLabel>();
		private bool shown;
	}
}
