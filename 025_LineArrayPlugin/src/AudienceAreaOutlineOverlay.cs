/*
 * Draws the outline of an audience area as line pairs: for every point path the monitor returns, a
 * solid line through its points and a dotted copy shifted along y by the area's Opacity. The
 * constructor subscribes to area state, theme and monitor events and builds the outline once.
 * Every rebuild goes through the parameterless onAreaCoordinatesChanged, which returns early while
 * the overlay is hidden, then re-reads the outline color and rebuilds under syncRoot before
 * raising OnShapesChanged. Dispose detaches all four handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Geometry;
using BRASATRA.Drawing.Themes.Interfaces;
using S4.GUI.Interfaces;

namespace LineArrayPlugin
{
	internal class AudienceAreaOutlineOverlay : VisuBase, IWire, ElementVisuBase, ElementVisu, IDisposable
	{
		public AudienceAreaOutlineOverlay(
			IEditableItem area,
			IMonitor monitor,
			IDockPanel themeManager,
			int zIndex)
		{
			SortingAxis = Axis.VisualSorting;

			this.monitor = monitor;
			this.area = area;
			this.area.StateChanged += onAreaCoordinatesChanged;

			this.themeManager = themeManager;
			this.themeManager.ThemeChanged += onThemeChanged;
			this.themeManager.ColorsRemovedFromCache += onThemeChanged;

			this.zIndex = zIndex;

			this.monitor.Triggered += onAreaCoordinatesChanged;

			this.onAreaCoordinatesChanged();
		}

		/// <summary>
		/// Playback state changes trigger a rebuild only when the state is Stopping; every other
		/// state is ignored.
		/// </summary>
		private void onAreaCoordinatesChanged(PlaybackState state)
		{
			if (state == PlaybackState.Stopping)
			{
				this.onAreaCoordinatesChanged();
			}
		}

		public void Dispose()
		{
			this.themeManager.ThemeChanged -= onThemeChanged;
			this.themeManager.ColorsRemovedFromCache -= onThemeChanged;
			this.monitor.Triggered -= onAreaCoordinatesChanged;
			this.area.StateChanged -= onAreaCoordinatesChanged;
		}

		/// <summary>
		/// Making the overlay visible also rebuilds it, because rebuilds requested while it was
		/// hidden returned early.
		/// </summary>
		public void Disconnect() { this.Visible = true; this.onAreaCoordinatesChanged(); }

		public void Connect() { this.Visible = false; }

		public override int ZIndex
		{
			get
			{
				return this.zIndex;
			}
		}

		public override Axis RenderLayer
		{
			get
			{
				return Axis.ObjectSelection;
			}
		}

		public override ICollection<Shape> Shapes
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.shapes;
				}
			}
		}

		private void onAreaCoordinatesChanged()
		{
			if (!Visible) return;
			this.outlineColor = this.themeManager.GetColor("SideView_AudienceArea_OutlineColor");

			this.createOffsetAreaEditors();
		}

		private void onThemeChanged()
		{
			this.onAreaCoordinatesChanged();
		}

		private void onThemeChanged(List<long> ids)
		{
			this.onAreaCoordinatesChanged();
		}

		private void createOffsetAreaEditors()
		{
			lock (this.syncRoot)
			{
				// Both lists are cleared and refilled together, so shapes ends up holding all
				// solid lines first and then all dotted lines, each group in path order.
				IEnumerable<PointPath> splineSectors = this.monitor.GetEvents();

				this.solidLines.Clear();
				this.dottedLines.Clear();

				foreach (PointPath sector in splineSectors)
				{
					this.solidLines.Add(new OutlineVisu(
						sector.Points,
						this.outlineColor,
						LineWidth,
						FillMode.Solid,
						LineCap.Center));

					this.dottedLines.Add(new OutlineVisu(sector.Points.Select<Point2D, Point2D>(this.offsetPoint).ToList(),
						this.outlineColor,
						LineWidth,
						FillMode.Dotted,
						LineCap.Center));
				}

				this.shapes.Clear();
				this.shapes.AddRange(this.solidLines);
				this.shapes.AddRange(this.dottedLines);

				// EVENT INVOKE
				base.OnShapesChanged();
			}
		}

		/// <summary>
		/// Shifts a point along y by the area's Opacity, e.g. (2.0, 1.0) with Opacity 0.5 becomes
		/// (2.0, 1.5). Opacity is read at rebuild time, so a later change only shows after the next
		/// rebuild.
		/// </summary>
		private Point2D offsetPoint(Point2D point)
		{
			return point + new Point2D(0.0, this.area.Opacity);
		}

		private const double LineWidth = 0.0002645833333333333;

		private readonly IEditableItem area;

		private readonly IDockPanel themeManager;

		private readonly int zIndex;

		private IColorSetting outlineColor;

		private readonly List<Shape> solidLines = new List<Shape>();
		private readonly List<Shape> dottedLines = new List<Shape>();
		private readonly List<Shape> shapes = new List<Shape>();
		private readonly object syncRoot = new object();
		private readonly IMonitor monitor;
	}
}
