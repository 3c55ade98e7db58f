/*
 * Draws every row of the matrix source as a polyline in the theme's ColorPlot color, on the
 * overlay layer at Index15. updateScreenPosition re-reads the color and then rebuilds the whole
 * shape list. It runs when the source refreshes, when the theme changes, or when the current color
 * is evicted from the theme cache. Visibility follows the bounds setting, so the overlay shows
 * only while HasBottom is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using S4.Core;

using S4.GUI.Interfaces;

namespace LineArrayPlugin
{
	[Export]
	internal class ColorPlotListOverlay : VisuBase
	{
		public ColorPlotListOverlay(
			IMatrixSource source,
			IDockPanel themeManager,
			IBoundsSetting boundsSetting,
			IChannelIndices layerInfo)
		{
			this.SortingAxis = Axis.VisualSorting;
			this.source = source;
			this.source.Refreshed += updateScreenPosition;

			this.themeManager = themeManager;

			this.boundsSetting = boundsSetting;

			this.layerInfo = layerInfo;

			this.themeManager.ThemeChanged += onThemeChanged;
			this.themeManager.ColorsRemovedFromCache += onUsedColorsRemovedFromCache;

			this.boundsSetting.BottomChanged += onLayerPositionChanged;

			this.onLayerPositionChanged();
			this.updateScreenPosition();
		}

		private void onLayerPositionChanged()
		{
			this.Visible = this.boundsSetting.HasBottom;
		}
		public override int ZIndex
		{
			get
			{
				return this.layerInfo.Index15;
			}
		}

		public override ICollection<Shape> Shapes
		{
			get
			{
				return this.shapes;
			}
		}

		public override Axis RenderLayer
		{
			get
			{
				return Axis.Overlay;
			}
		}

		/// <summary>
		/// Used if the theme changes.
		/// </summary>
		private void onThemeChanged()
		{
			this.updateScreenPosition();
		}

		/// <summary>
		/// Used if the used colors have been removed from cache.
		/// </summary>
		private void onUsedColorsRemovedFromCache(List<long> ids)
		{
			// Cache evictions trigger a rebuild only when they include the current color's Id. For
			// example, ids [3, 7] with lineColor.Id 7 cause a rebuild, while [3] alone does not.
			if (ids.Contains(this.lineColor.Id))
			{
				this.updateScreenPosition();
			}
		}

		private void updateThemeCached()
		{
			this.lineColor = this.themeManager.GetColor("ColorPlot");
		}

		private void updateScreenPosition()
		{
			this.updateThemeCached();

			// Remove old caches.
			this.shapes.Clear();

			// Each row must cast to IEnumerable<Point2D>, otherwise Cast throws
			// InvalidCastException. Every row is copied to a list and becomes one OutlineVisu, so
			// an empty Rows leaves shapes empty.
			foreach (OutlineVisu line in from points
				in this.source.Rows.Cast<IEnumerable<Point2D>>()
				select points.ToList<Point2D>() into pointList
				select createLineObject(pointList) into visu
				select visu
				)
			{
				this.shapes.Add(line);
			}

			// EVENT INVOKE
			this.OnShapesChanged();
		}

		private OutlineVisu createLineObject(List<Point2D> points)
		{
			return new OutlineVisu(points, this.lineColor);
		}

		private IColorSetting lineColor;

		private readonly List<Shape> shapes = new List<Shape>();

		private readonly IMatrixSource source;

		private readonly IDockPanel themeManager;

		private readonly IBoundsSetting boundsSetting;
		private readonly IChannelIndices layerInfo;
	}
}
